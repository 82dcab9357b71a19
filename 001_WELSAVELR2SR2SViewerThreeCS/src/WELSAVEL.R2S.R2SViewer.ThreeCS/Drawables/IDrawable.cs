using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public interface IDrawable
{
    Task AddToThreeScene(Scene targetScene);
    Task RemoveFromThreeScene(Scene scene);
}
