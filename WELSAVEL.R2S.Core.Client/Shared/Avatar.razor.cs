/*
 * Code part of a component that shows an avatar for the user given by NameOrEmail, a required
 * parameter that defaults to an empty string.
 */
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Shared;

public partial class Avatar : ComponentBase
{
    #region Instance Variables

    #region Instance Properties
    
    /// <summary>
    /// Has no setter, so only a constructor can assign it.
    /// </summary>
    public string Initials { get; }
    
    #endregion
    
    #region Parameters

    [Parameter, EditorRequired] public string NameOrEmail { get; set; } = string.Empty;

    #endregion

    #region Injectible Variables

    [Inject] private IStringLocalizer<CoreClientStrings> Loc { get; set; }

    #endregion

    #endregion
}
