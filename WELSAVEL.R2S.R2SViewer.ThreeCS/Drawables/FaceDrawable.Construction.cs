/*
 * Holds one cube face's object and its tile image drawables, starting with an empty tile list.
 * Attaching to a scene, detaching from it and removing a tile are forwarded to the async helpers.
 */
using WELSAVEL.R2S.R2SViewer.Core.Mathematics;
using System.Collections.Generic;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class FaceDrawable
    {
        public FaceDrawable(CubeFaces face, Object3D faceObject)
        {
            children = new List<TileImageDrawable>();
            this.face = face;
            this.faceObject = faceObject;
            Face = face;
            FaceObject = faceObject;
        }

        public Task AddToThreeScene(Scene targetScene) => AttachThreeObjectToSceneAsync(targetScene);

        public Task RemoveFromThreeScene(Scene scene) => DetachThreeObjectFromSceneAsync(scene);

        public Task Remove(TileImageDrawable item) => RemoveAsync(item);
    }
}
