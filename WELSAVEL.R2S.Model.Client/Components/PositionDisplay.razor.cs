using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// A 3D vector display component that shows X, Y, Z coordinates with optional color coding and copy functionality.
/// This component provides visual representation of spatial coordinates with customizable appearance and interaction features.
/// </summary>
public partial class PositionDisplay
{
    #region Jsruntime
    /// <summary>
    /// the value of JSRuntime.
    /// </summary>
    [Inject]
    protected IJSRuntime JSRuntime { get; set; }
    #endregion

    #region Parameters
    /// <summary>
    /// the value of position.
    /// </summary>
    [Parameter, EditorRequired]
    public Vector3D? Position { get; set; }
    /// <summary>
    /// the value of id.
    /// </summary>
    [Parameter]
    public string Id { get; set; }
    /// <summary>
    /// the value of fixed widths.
    /// </summary>
    [Parameter]
    public bool FixedWidths { get; set; }
    /// <summary>
    /// the value of show copy button.
    /// </summary>
    [Parameter]
    public bool ShowCopyButton { get; set; }
    /// <summary>
    /// the value of log property.
    /// </summary>
    [Parameter, EditorRequired]
    public string LogProperty { get; set; }
    /// <summary>
    /// the value of display measurement unit.
    /// </summary>
    [Parameter, EditorRequired]
    public DisplayMeasurementUnit DisplayMeasurementUnit { get; set; }
    /// <summary>
    /// the value of should show colour.
    /// </summary>
    [Parameter]
    public bool ShouldShowColour { get; set; }
    #endregion

    #region Properties
    /// <summary>
    /// the value of ShowXCoordinateColour.
    /// </summary>
    public partial string? ShowXCoordinateColour { get; }
    /// <summary>
    /// the value of ShowYCoordinateColour.
    /// </summary>
    public partial string? ShowYCoordinateColour { get; }
    /// <summary>
    /// the value of ShowZCoordinateColour.
    /// </summary>
    public partial string? ShowZCoordinateColour { get; }
    /// <summary>
    /// the value of CopyText.
    /// </summary>
    public partial string CopyText { get; }
    #endregion

    #region Generic services
    /// <summary>
    /// the value of Loc.
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    #endregion
}
