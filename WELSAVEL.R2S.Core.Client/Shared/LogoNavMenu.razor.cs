/*
 * Component whose code part holds only an injected localizer for the shared client strings.
 */
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Shared;

public partial class LogoNavMenu : ComponentBase
{
    #region Injectible Variables

    [Inject] private IStringLocalizer<CoreClientStrings> Loc { get; set; }

    #endregion
}
