/*
 * Tab link state: disabled flag, CSS class, target href and child content parameters, plus private
 * fields for selection, prior and navigation URLs, and internal content.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Components
{
    public partial class TabLink : ComponentBase
    {
        bool isSelected;
        string priorUrl;
        string navigationUrl;
        RenderFragment InternalChildContent;
        [Inject]
        private IStringLocalizer<CoreClientStrings> Loc { get; set; }

        [Parameter]
        public bool IsDisabled { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Href { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }
    }
}
