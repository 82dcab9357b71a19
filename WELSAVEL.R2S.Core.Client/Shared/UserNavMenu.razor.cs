/*
 * User navigation menu component that injects the security context, the sign-out manager and the
 * shared string localizer, and takes a HasDefaultMenuOptions flag from its caller.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Shared;

public partial class UserNavMenu : ComponentBase
{
    #region Instance Variables

    #region Instance Properties

    [Inject] protected SecurityContext Security { get; set; }
    [Inject] protected SignOutManager SignOutManager { get; set; }

    #endregion

    #region Parameters

    /// <summary>
    /// Set by the parent component; like any bool parameter, it stays false when the parent does
    /// not pass it.
    /// </summary>
    [Parameter] public bool HasDefaultMenuOptions { get; set; }

    #endregion

    #region Injectible Variables

    [Inject] private IStringLocalizer<CoreClientStrings> Loc { get; set; }

    #endregion

    #endregion
}
