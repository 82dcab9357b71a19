namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PointCloudViewerSettingsPanel
{
    /// <summary>
    /// Follows the project's visual settings once the panel is drawn, so that it shows their changes.
    /// </summary>
    private Task updateHookEventsAsync(bool firstRender)
    {
        // Subscribes on the first render only, so the handler is added once; with no project,
        // nothing is followed.
        if (firstRender && CurrentProject is not null)
        {
            CurrentProject.VisualSettingsChanged += CurrentProject_VisualSettingsChanged;
        }

        return Task.CompletedTask;
    }

    private void CurrentProject_VisualSettingsChanged(object? sender, EventArgs e) => _ = InvokeAsync(StateHasChanged);

    /// <summary>
    /// Copies the panel's visibility into the property, which also redraws and raises
    /// ViewerSettingsPanelVisibilityChanged.
    /// </summary>
    private void Panel_VisibilityChanged(object? sender, bool isVisible) => IsViewerSettingsPanelVisible = isVisible;
}
