using Microsoft.JSInterop;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

public interface IR2SViewerReference
{
    IJSObjectReference R2SViewerInteropReference { get; }
}
