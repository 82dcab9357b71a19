using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Model.Client.Localisation;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class MinimapToolbar : ComponentBase
    {
        /// <summary>
        /// The inline style the parent gives the toolbar.
        /// </summary>
        [Parameter]
        public string Style { get; set; }

        /// <summary>
        /// Callback when swap viewers button is clicked
        /// </summary>
        [Parameter]
        public EventCallback OnSwapViewersAsync { get; set; }

        /// <summary>
        /// Callback when layout button is clicked
        /// </summary>
        [Parameter]
        public EventCallback OnToggleLayoutAsync { get; set; }

        /// <summary>
        /// Localization ressources
        /// </summary>
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        /// <summary>
        /// Base style
        /// </summary>
        private string style;

        /// <summary>
        /// Callback on swap button click
        /// </summary>
        private EventCallback onSwapViewersAsyncCallback;

        /// <summary>
        /// Callback on layout button click
        /// </summary>
        private EventCallback onToggleLayoutAsyncCallback;

        /// <summary>
        /// Localization ressources
        /// </summary>
        private IStringLocalizer<ModelClientStrings> localizer;

        /// <summary>
        /// Swap viewers button click
        /// </summary>
        private async Task SwapViewersClickAsync()
        {
            // If the parent set no callback, invoking the default EventCallback does nothing.
            await OnSwapViewersAsync.InvokeAsync();
        }

        /// <summary>
        /// Layout button click
        /// </summary>
        private async Task ToggleLayoutClickAsync()
        {
            // As with swap, an unset callback makes this click do nothing.
            await OnToggleLayoutAsync.InvokeAsync();
        }
    }
}
