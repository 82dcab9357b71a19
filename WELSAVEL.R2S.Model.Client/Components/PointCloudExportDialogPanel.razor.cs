using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Panels;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// Encapsulates the logic and markup for the point cloud export dialog panel.
/// Uses the measurement engine's crosshair manager.
/// </summary>
public partial class PointCloudExportDialogPanel : IPanel
{
    #region Services
    /// <summary>
    /// Gets the crosshair visual controller for displaying point cloud position indicators.
    /// </summary>
    [Inject]
    public virtual PointCloudCrossHairManager PointCloudCrossHairManager { get; set; }
    #endregion

    #region Parameters
    /// <summary>
    /// the value of viewer parameter.
    /// </summary>
    [Parameter, EditorRequired]
    public virtual ThreeViewer.ThreeViewer Viewer { get; set; }
    /// <summary>
    /// the value of loading overlay parameter.
    /// </summary>
    [Parameter, EditorRequired]
    public LoadingOverlay LoadingOverlay { get; set; }
    /// <summary>
    /// the value of component tree view parameter.
    /// </summary>
    [Parameter, EditorRequired]
    public ComponentTreeView ComponentTreeView { get; set; }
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
    public string Height => "max-content";
    /// <summary>
    /// the value of IsExportFeatureEnabled.
    /// </summary>
    public bool IsExportFeatureEnabled => true;
    /// <summary>
    /// the value of HasPosition.
    /// </summary>
    public partial bool HasPosition { get; }
    #endregion

    #region Generic services
    /// <summary>
    /// the value of Loc.
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    #endregion

#nullable enable
    /// <summary>
    /// Handles panel visibility changed.
    /// </summary>
    private async void panel_PanelVisibilityChanged(object? s, bool v)
    {
        // The event delegate needs a void handler, so this wrapper awaits the Task-returning
        // method, which can still be awaited directly elsewhere.
        await Panel_VisibilityChanged(s, v);
    }

    /// <summary>
    /// Stops an active clip when the panel is hidden and toggles the centre point selection.
    /// </summary>
    public async Task Panel_VisibilityChanged(object? sender, bool isVisible)
    {
        // An active clip is stopped only when the panel is hidden. Showing the panel never stops a
        // clip.
        if (!isVisible && Viewer.PointCloudViewer.PointCloudClippingEngine.IsClippingModeActive)
        {
            await Viewer.PointCloudViewer.PointCloudClippingEngine.StopClip();
        }

        // Centre point selection is on only while the panel is visible and no clip is active. When
        // the panel is hidden, the argument is always false.
        await Viewer.PointCloudViewer.PointCloudClippingEngine.SetCenterPointSelection(isVisible && !Viewer.PointCloudViewer.PointCloudClippingEngine.IsClippingModeActive);
    }
#nullable disable

    /// <summary>
    /// Updates clipping component selection.
    /// </summary>
    public async Task UpdateClippingComponentSelection()
    {
        // Any current clip is stopped before point selection restarts, so the two modes never run
        // together.
        await Viewer.PointCloudViewer.PointCloudClippingEngine.StopClip();
        await Viewer.PointCloudViewer.PointCloudClippingEngine.StartPointSelection();
    }

    /// <summary>
    /// Performs configure async for viewer.
    /// </summary>
    private async Task configureAsyncForViewer(bool firstRender)
    {
        // Hooks are refreshed on every render, before the one-time subscription below.
        await updateHookEventsAsync(firstRender);
        if (firstRender)
        {
            // Subscribing only on the first render attaches the handler once. Repeated renders
            // would otherwise stack subscriptions and run the handler several times per visibility
            // change.
            Panel.PanelVisiblityChanged += panel_PanelVisibilityChanged;
        }
    }
}
