/*
 * Writes each advanced point-cloud setting the user changes into the settings objects and then
 * reports the change. The project is notified, the settings level is set to Custom, and the panel
 * redraws. While notifications are disabled, the values are still written but nothing is reported.
 */
namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PointCloudViewerAdvancedSettingsPanel
{
    private void OnPointCloudRenderDistanceValueChanged(double value)
    {
        GlobalVisualSettings.PointCloudRenderDistance = value;
        NotifyChanged();
    }

    private void OnPointCloudSizeValueChanged(double value)
    {
        PointCloudViewerSettings.PointCloudSize = value;
        NotifyChanged();
    }

    /// <summary>
    /// Sets the point budget, given in millions of points.
    /// </summary>
    private void OnPointCloudLimitValueChanged(double value)
    {
        PointCloudLimit = value;
        NotifyChanged();
    }

    private void OnMinNodeSizeChanged(double value)
    {
        PointCloudViewerSettings.MinNodeSize = value;
        NotifyChanged();
    }

    private void OnPointCloudShapeValueChanged(string value)
    {
        // A string that names no PointShape is ignored, and nothing is notified.
        if (Enum.TryParse<PointShape>(value, out var pointShape))
        {
            PointCloudViewerSettings.PointShape = pointShape;
            NotifyChanged();
        }
    }

    private void OnPointCloudTypeValueChanged(string value)
    {
        if (Enum.TryParse<PointSizeType>(value, out var pointSizeType))
        {
            PointCloudViewerSettings.PointSizeType = pointSizeType;
            NotifyChanged();
        }
    }

    private void OnBrightnessChanged(double value)
    {
        PointCloudViewerSettings.Brightness = value;
        NotifyChanged();
    }

    /// <summary>
    /// A single setting changed by the user makes the settings custom; switching to a level changes them all at once.
    /// </summary>
    private void NotifyChanged()
    {
        // Returning here keeps a batch of settings from being reported one by one as Custom.
        if (NotificationsDisabled)
        {
            return;
        }

        CurrentProject.NotifyVisualSettingsChanged();
        // The level change is not awaited, so the redraw below does not wait for the parent.
        _ = SettingsLevelChanged.InvokeAsync(SettingsQuality.Custom.ToString());
        OnSettingsChanged();
    }

    private void OnSettingsChanged() => StateHasChanged();
}
