/*
 * Keeps the panel's visibility flag in step with its Panel, and writes the hotspot radii into the
 * project's visual settings. The handler is attached on the first render and detached in Dispose.
 * While the sliders are locked, either radius change sets both.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class HotspotRangeViewerSettingsPanel
{
    private const double MinHotspotRadius = 1;
    private const double MaxHotspotRadius = 50;

    /// <summary>
    /// Meters is used when there is no project or it has no default unit.
    /// </summary>
    private DisplayMeasurementUnit DisplayUnit => CurrentProject?.DefaultDisplayMeasurementUnit ?? DisplayMeasurementUnit.Meters;

    protected override void OnAfterRender(bool firstRender)
    {
        // The handler is attached only on the first render, so it is added once.
        if (firstRender && Panel is not null)
        {
            Panel.PanelVisiblityChanged += Panel_PanelVisiblityChanged;
        }
    }

    /// <summary>
    /// Sets the range of the asset hotspots (and of the tag hotspots while the sliders are locked); the viewers show the hotspots within it.
    /// </summary>
    private void AssetHotspotRadiusChanged(double radius)
    {
        VisualSettings.AssetHotspotRadius = radius;
        if (IsRadiusSlidersLocked)
        {
            VisualSettings.TagHotspotRadius = radius;
        }

        // Both radii are set before this single notification, so the viewers read a consistent
        // pair.
        CurrentProject.NotifyVisualSettingsChanged();
    }

    private void TagHotspotRadiusChanged(double radius)
    {
        VisualSettings.TagHotspotRadius = radius;
        if (IsRadiusSlidersLocked)
        {
            VisualSettings.AssetHotspotRadius = radius;
        }

        CurrentProject.NotifyVisualSettingsChanged();
    }

    private void Panel_PanelVisiblityChanged(object? sender, bool isVisible)
    {
        IsHotspotRangeViewerSettingsPanelVisible = isVisible;
        HotspotRangeViewerSettingsPanelVisibleChanged?.Invoke(this, isVisible);
        // InvokeAsync queues the redraw on the component's dispatcher, whatever raised the event.
        _ = InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        if (Panel is not null)
        {
            Panel.PanelVisiblityChanged -= Panel_PanelVisiblityChanged;
        }
    }
}
