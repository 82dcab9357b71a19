using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class LinkDisplay : ComponentBase
    {
        private string url;
        private string displayValue;
        private IStringLocalizer<ModelClientStrings> loc;

        /// <summary>
        /// Gets or sets the URL to which the hyperlink points.
        /// </summary>
        [Parameter, EditorRequired]
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the value displayed in the hyperlink.
        /// </summary>
        [Parameter] 
        public string DisplayValue { get; set; }

        /// <summary>
        /// Blazor's dependency injection sets this property after the component is constructed, so
        /// it is still null inside the constructor and is available from initialization on.
        /// </summary>
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    }
}
