/*
 * Contract for objects registered and unregistered against a JavaScript viewer interop reference.
 */
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;

public interface IR2SViewerReference
{
    R2SViewerInterop? R2SViewerInterop { get; set; }

    IJSObjectReference R2SViewerInteropReference { get; set; }

    Task RegisterAsync(params object[] args);

    ValueTask UnregisterAsync();
}
