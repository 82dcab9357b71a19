/*
 * Navigation menu component whose code part takes a caller-supplied MenuItems fragment, a
 * HasDefaultMenuOptions flag and an injected localizer for the shared client strings.
 */
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Shared;

public partial class NavMenu : ComponentBase
{
    #region Parameters

    [Parameter] public RenderFragment MenuItems { get; set; }
    [Parameter] public bool HasDefaultMenuOptions { get; set; }

    #endregion

    #region Injectible Variables

    [Inject] private IStringLocalizer<CoreClientStrings> Loc { get; set; }

    #endregion
}
