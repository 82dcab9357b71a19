/*
 * Binds one tile of a tiled image to its Three objects: the constructor stores the texture,
 * material, mesh and plane geometry, and adding to or removing from a scene moves only the mesh.
 */
using WELSAVEL.R2S.R2SViewer.Core.Modules.TiledImages;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class TileImageDrawable
    {
        /// <summary>
        /// The chained constructor takes its size from the geometry's width; ownsMaterial records
        /// whether the material counts as this drawable's own.
        /// </summary>
        public TileImageDrawable(TileInfo tileInfo, ITexture texture, IMaterial material, Mesh mesh, PlaneGeometry geometry, bool ownsMaterial)
            : this(geometry.Width, tileInfo)
        {
            Texture = texture;
            Material = material;
            Mesh = mesh;
            Geometry = geometry;
            this.ownsMaterial = ownsMaterial;
        }

        /// <summary>
        /// Identifies the part of the image the tile shows; drawables of one tile share it.
        /// </summary>
        public TileInfo LineOfSightIdentifier => TileInfo;

        public async Task AddToThreeScene(Scene targetScene)
        {
            await targetScene.Add(Mesh);
        }

        public async Task RemoveFromThreeScene(Scene scene)
        {
            await scene.Remove(Mesh);
        }
    }
}
