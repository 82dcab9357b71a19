namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class UrlViewState
{
    /// <summary>
    /// View settings (move speed, near and far planes) to apply with the state.
    /// </summary>
    public WELSAVEL.R2S.R2SViewer.Core.View? View { get; set; }
}
