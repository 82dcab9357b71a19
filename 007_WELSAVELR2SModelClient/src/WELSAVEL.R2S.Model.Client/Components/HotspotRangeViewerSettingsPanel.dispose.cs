namespace WELSAVEL.R2S.Model.Client.Components;

public partial class HotspotRangeViewerSettingsPanel
{
    public void Dispose()
    {
    }
}
