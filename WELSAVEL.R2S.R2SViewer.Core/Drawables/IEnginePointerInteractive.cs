/*
 * Resolves a pointer identifier to the interactive object it names, or to null.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public interface IEnginePointerInteractive
{
    IPointerInteractive? ParsePointerIdentifier(PointerInteractiveIdentifier identifier);
}
