using WELSAVEL.R2S.R2SViewer.Core;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

/// <summary>
/// Something that can be put into and taken out of a Scene.
/// </summary>
public interface IDrawable
{
    Task AddToThreeScene(Scene targetScene);
    Task RemoveFromThreeScene(Scene scene);

    /// <summary>
    /// Scales the drawable for the view's zoom; drawables of a fixed size do nothing.
    /// </summary>
    Task SetScale(IView view) => Task.CompletedTask;
}
