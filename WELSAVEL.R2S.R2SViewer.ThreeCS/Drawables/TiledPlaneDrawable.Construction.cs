using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class TiledPlaneDrawable
    {
        /// <summary>
        /// Private, so a plane only comes from Create, which adds its face.
        /// </summary>
        private TiledPlaneDrawable(IThree three, Scene container)
            : base(container)
        {
            Three = three;
        }

        /// <summary>
        /// Adds the single face a flat image is drawn on.
        /// </summary>
        public Task Initialize() => AddSubdividedPlane();
    }
}
