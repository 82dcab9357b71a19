/*
 * Builds a tiled plane on a new scene created from the given IThree and can add one front cube
 * face to it as a child drawable. Create initializes the instance before returning it.
 */
using WELSAVEL.R2S.R2SViewer.Core.Mathematics;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class TiledPlaneDrawable : TiledImageDrawable
    {
        public IThree Three { get; }

        public static async Task<TiledPlaneDrawable> Create(IThree three)
        {
            var scene = await three.CreateScene();
            var tiledImage = new TiledPlaneDrawable(three, scene);
            await tiledImage.Initialize();
            return tiledImage;
        }

        public async Task AddSubdividedPlane()
        {
            // These zero values are replaced by the out parameters of ToYawPitchRoll.
            float yaw = 0, pitch = 0, roll = 0;
            var face = CubeFaces.Front;
            var faceObject = await Three.CreateObject3D();
            var faceDrawable = new FaceDrawable(face, faceObject);
            RotationHelper.FromFace(face).ToYawPitchRoll(out yaw, out pitch, out roll);
            await faceDrawable.FaceObject.SetRotation(pitch, roll, yaw, "ZXY");
            await Add(faceDrawable);
        }
    }
}
