namespace WELSAVEL.R2S.Model.Client.Components;

public partial class ViewerTooltip
{
    public void Dispose()
    {
    }
}
