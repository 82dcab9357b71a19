/*
 * Shows Telerik notifications through the captured component reference, with success helpers that
 * close after five seconds.
 */
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.Client.Localisation;

namespace WELSAVEL.R2S.Core.Client.Components
{
    public partial class Notification
    {
        private const int CloseAfterMilliseconds = 5000;

        public void Show(NotificationModel model)
        {
            // Does nothing while no reference has been captured, such as before the first render.
            NotificationReference?.Show(model);
        }

        public void ShowSuccess(string text)
        {
            Show(new NotificationModel { Text = text, ThemeColor = "success", CloseAfter = CloseAfterMilliseconds });
        }

        public void ShowSaveSuccessNotification()
        {
            ShowSuccess(Loc[nameof(CoreClientStrings.SaveSuccess)]);
        }
    }
}
