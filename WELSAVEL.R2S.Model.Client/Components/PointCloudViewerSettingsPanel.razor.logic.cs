/*
 * Supplies the panel's fixed height and the point cloud settings taken from the global visual
 * settings, and unhooks its event handlers on disposal.
 */
namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PointCloudViewerSettingsPanel : ComponentBase
{
    public partial string Height => "max-content";

    public partial PointCloudViewerSettings PointCloudViewerSettings => GlobalVisualSettings.PointCloudViewerSettings;

    /// <summary>
    /// Each unhook is guarded, as Panel or CurrentProject can be null and the project handler is
    /// only added when a project existed at first render.
    /// </summary>
    public void Dispose()
    {
        if (Panel is not null)
        {
            Panel.PanelVisiblityChanged -= Panel_VisibilityChanged;
        }

        if (CurrentProject is not null)
        {
            CurrentProject.VisualSettingsChanged -= CurrentProject_VisualSettingsChanged;
        }
    }
}
