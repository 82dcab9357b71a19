/*
 * Component state holding an injected localizer and two TelerikNotification slots, one private
 * field and one public property that other code can use.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Components
{
    public partial class Notification : ComponentBase
    {
        TelerikNotification ComponentNotification;
        [Inject]
        private IStringLocalizer<CoreClientStrings> Loc { get; set; }

        public TelerikNotification NotificationReference { get; set; }
    }
}
