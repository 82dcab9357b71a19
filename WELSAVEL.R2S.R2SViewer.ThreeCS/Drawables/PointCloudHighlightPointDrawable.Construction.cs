/*
 * Wraps the mesh that marks a highlighted point: Create builds it, and position, size and scene
 * membership are passed on to the mesh and helpers.
 */
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class PointCloudHighlightPointDrawable
    {
        public PointCloudHighlightPointDrawable(Mesh mesh)
        {
            Mesh = mesh;
            _mesh = mesh;
        }

        public static Task<PointCloudHighlightPointDrawable> Create(Three three) => CreateAsync(three);

        /// <summary>
        /// With no mesh the call is skipped.
        /// </summary>
        public void SetPosition(Vector3D position) => Mesh?.SetPosition(position);

        /// <summary>
        /// The scale is passed to SetSize unchanged.
        /// </summary>
        public async Task SetScale(double scale) => await SetSize(scale);

        public Task AddToThreeScene(Scene targetScene) => AddAsync(targetScene);

        public Task RemoveFromThreeScene(Scene scene) => RemoveAsync(scene);
    }
}
