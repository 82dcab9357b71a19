namespace WELSAVEL.R2S.R2SViewer.Core;

public interface IWindowInfoSource
{
    ThreeCS.WindowInfo? WindowInfo { get; }

}
