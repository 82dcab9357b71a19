using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Panels;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using WELSAVEL.R2S.Model;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// Encapsulates the logic and markup for the point cloud viewer settings panel.
/// </summary>
public partial class PointCloudViewerSettingsPanel : IDisposable, IPanel
{
    #region fields
    private bool isViewerSettingsPanelVisible;
    private bool forceRender;
    #endregion

    #region Events
    /// <summary>
    /// Event that is triggered when the viewer settings panel visibility changes.
    /// </summary>
    public event EventHandler<bool> ViewerSettingsPanelVisibilityChanged;
    #endregion

    #region Parameters
    /// <summary>
    /// the value of current project.
    /// </summary>
    [EditorRequired, Parameter] public Project CurrentProject { get; set; }
    /// <summary>
    /// the value of visual settings.
    /// </summary>
    [EditorRequired, Parameter] public ProjectVisualSettings VisualSettings { get; set; }
    /// <summary>
    /// the value of view.
    /// </summary>
    [EditorRequired, Parameter] public View View { get; set; }
    /// <summary>
    /// the value of settings level.
    /// </summary>
    public SettingsQuality SettingsLevel { get; set; }
    #endregion

    #region Services
    /// <summary>
    /// the value of global visual settings.
    /// </summary>
    [Inject] public GlobalVisualSettings GlobalVisualSettings { get; set; }
    #endregion

    #region Components
    /// <summary>
    /// the value of panel.
    /// </summary>
    public Panel Panel { get; set; }
    #endregion

    #region Properties
    /// <summary>
    /// the value of height.
    /// </summary>
    public partial string Height { get; }
    public partial PointCloudViewerSettings PointCloudViewerSettings { get; }
    /// <summary>
    /// the value of point cloud viewer advanced settings panel.
    /// </summary>
    public PointCloudViewerAdvancedSettingsPanel PointCloudViewerAdvancedSettingsPanel { get; set; }
    /// <summary>
    /// the value of is viewer settings panel visible.
    /// </summary>
    public bool IsViewerSettingsPanelVisible
    {
        get => isViewerSettingsPanelVisible;
        set
        {
            // The value is stored before the redraw and the event, so listeners read the new
            // value. The event is raised even when the value is unchanged.
            isViewerSettingsPanelVisible = value;
            InvokeAsync(StateHasChanged);
            ViewerSettingsPanelVisibilityChanged?.Invoke(this, value);
        }
    }
    /// <summary>
    /// the value of selected settings level.
    /// </summary>
    public string SelectedSettingsLevel => SettingsLevel.ToString();
    /// <summary>
    /// the value of available settings levels.
    /// </summary>
    public string[] AvailableSettingsLevels => Enum.GetNames(typeof(SettingsQuality));
    #endregion

    #region Generic services
    /// <summary>
    /// the value of Loc.
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    #endregion Generic services

    /// <summary>
    /// Performs configure async for viewer.
    /// </summary>
    private async Task configureAsyncForViewer(bool firstRender)
    {
        // The project hook runs before the panel hook. Both subscribe only on the first render.
        await updateHookEventsAsync(firstRender);
        if (firstRender)
        {

            // Panel must be set by the first render; otherwise this throws.
            Panel.PanelVisiblityChanged += Panel_VisibilityChanged;
        }
    }
}
