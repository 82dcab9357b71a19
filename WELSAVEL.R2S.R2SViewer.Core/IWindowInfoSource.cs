/*
 * Exposes the ThreeCS window information, which may be null.
 */
namespace WELSAVEL.R2S.R2SViewer.Core;

public interface IWindowInfoSource
{
    global::ThreeCS.WindowInfo? WindowInfo { get; }

}
