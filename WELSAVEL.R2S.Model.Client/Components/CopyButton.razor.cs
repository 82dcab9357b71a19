using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;

using System.Threading.Tasks;

using static WELSAVEL.R2S.Model.Client.Localisation.ModelClientStrings;

namespace WELSAVEL.R2S.Model.Client.Components {
    public partial class CopyButton {
        [Inject]
        protected IJSRuntime JSRuntime { get; set; }
        [Parameter, EditorRequired]
        public string CopyText { get; set; }
        [Parameter, EditorRequired]
        public string LogProperty { get; set; }
        /// <summary>
        ///  Gets or Sets the "Copy" text used in related Localization resource strings.
        ///  If unspecified the properties name will be used.
        /// </summary>
        [Parameter]
        public string CopyResourceName { get; set; }
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
        /// <summary>
        /// Uses the browser Clipboard API. The JavaScript promise is awaited, so a rejected write
        /// surfaces here as an exception rather than being ignored.
        /// </summary>
        private async Task CopyToClipboardAsync() => await JSRuntime.InvokeVoidAsync("navigator.clipboard.writeText", CopyText);
    }
}
