/*
 * Contract for a container holding drawables, added and removed asynchronously.
 */
namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.Core;

public interface ITileContainer
{
    IEnumerable<IDrawable> Children { get; }

    Task Add(IDrawable drawable);

    Task Remove(IDrawable drawable);
}
