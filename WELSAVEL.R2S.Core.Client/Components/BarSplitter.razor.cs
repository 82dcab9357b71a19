/*
 * Component state with an injected localizer, two string fields and two string parameters that
 * take a right margin and a left padding.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Components
{
    public partial class BarSplitter : ComponentBase
    {
        string BarContainingNavContainer;
        string NavContainer;        
        [Inject]
        private IStringLocalizer<CoreClientStrings> Loc { get; set; }

        [Parameter]
        public string RightMargin { get; set; }

        [Parameter]
        public string LeftPadding { get; set; }
    }
}
