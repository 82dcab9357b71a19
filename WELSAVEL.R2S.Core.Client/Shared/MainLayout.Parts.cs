/*
 * Sets up the layout's extra components and the notification wrapper that receives the Telerik
 * component reference.
 */
namespace WELSAVEL.R2S.Core.Client.Shared
{
    public partial class MainLayout
    {
        public MainLayout()
        {
            // The iterator runs only when enumerated, so LayoutComponents is read at that time,
            // not here; null gives no components.
            Components = GetLayoutComponents();
            Notification = new Notification();
        }

        private System.Collections.Generic.IEnumerable<Microsoft.AspNetCore.Components.RenderFragment> GetLayoutComponents()
        {
            foreach (var component in LayoutComponents?.Components ?? [])
            {
                yield return component;
            }
        }

        private void CaptureNotificationReference(object reference)
        {
            Notification.Instance = (Telerik.Blazor.Components.TelerikNotification)reference;
        }
    }
}
