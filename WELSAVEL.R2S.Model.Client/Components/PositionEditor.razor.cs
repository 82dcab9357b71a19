using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Localisation;
using Codify.Common.Validation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// A 3D vector editor component used to create or modify 3D vectors.
/// </summary>
public partial class PositionEditor
{
    #region Validation

    /// <summary>
    /// Determines if the position has  been validated successfully.
    /// </summary>
    public partial bool IsPositionValid { get; }

    /// <summary>
    /// Determines if the position has  been validated unsuccessfully.
    /// </summary>
    public partial bool IsPositionInvalid { get; }
    #endregion

    #region Cascade
    /// <summary>
    /// Gets or sets the current project cascading parameter.
    /// </summary>
    [CascadingParameter]
    public Project CurrentProject { get; set; }
    #endregion

    #region Data
    /// <summary>
    /// The position being edited.
    /// </summary>
    [MustBeSelected]
    [Parameter]
    public Vector3D? Position { get; set; }
    #endregion Data

    #region Parameters
    /// <summary>
    /// The action to execute when a commit is requested.
    /// </summary>
    [Parameter, EditorRequired]
    public Action<Vector3D> CommitAction { get; set; }

    /// <summary>
    /// The action to execute when a cancellation is requested.
    /// </summary>
    [Parameter, EditorRequired]
    public Action CancelAction { get; set; }
    #endregion Parameters

    #region Generic services
    /// <summary>
    /// Gets or sets the stongly typed localisation service.
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    #endregion Generic services


}
