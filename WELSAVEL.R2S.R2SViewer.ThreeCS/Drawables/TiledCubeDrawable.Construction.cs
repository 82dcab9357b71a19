/*
 * Builds a cube drawable around a scene container; Create awaits CreateAsync and returns the
 * result typed as the TiledImageDrawable base.
 */
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class TiledCubeDrawable
{
    private TiledCubeDrawable(IThree three, Scene container)
        : base(container)
    {
        this.three = three;
        Three = three;
    }

    public static async Task<TiledImageDrawable> Create(IThree three) => await CreateAsync(three);
}
