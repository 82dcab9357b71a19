/*
 * Builds a cube of six face drawables for tiled imagery. CreateAsync makes a scene, passes it to
 * the constructor, and then awaits Initialize, which adds one FaceDrawable per cube face, each
 * turned by the rotation RotationHelper gives for that face. Disposal disposes the children first
 * and then the base.
 */
using ThreeCS;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Mathematics;
using WELSAVEL.R2S.Core.DataTransfer;
using RotationHelper = WELSAVEL.R2S.R2SViewer.Core.Mathematics.RotationHelper;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class TiledCubeDrawable : TiledImageDrawable
{
    private readonly IThree three;

    /// <summary>
    /// The 3JS scene
    /// </summary>
    public IThree Three { get; }

    public static async Task<TiledCubeDrawable> CreateAsync(IThree three)
    {
        var scene = await three.CreateScene();

        var tiledCubeDrawable = new TiledCubeDrawable(three, scene);

        await tiledCubeDrawable.Initialize();

        return tiledCubeDrawable;
    }

    public override async ValueTask DisposeAsync()
    {
        // The foreach casts each child to FaceDrawable, and every face is disposed before the base
        // class disposes itself.
        foreach (FaceDrawable child in Children)
        {
            // NOTE: Implementor must implement IAsyncDisposable, re: https://github.com/tc39/proposal-explicit-resource-management
            await child.DisposeAsync();
        }

        // Dispose base
        await base.DisposeAsync();
    }

    public async Task Initialize()
    {
        // Add faces
        for (var faceIndex = 0; faceIndex < 6; faceIndex++)
        {
            // Each index from 0 to 5 is taken as a CubeFaces value, giving one object per face.
            var face = (CubeFaces)faceIndex;
            var mesh = await Three.CreateObject3D();

            var faceTransform = new FaceDrawable(face, mesh);
            RotationHelper.FromFace(face).ToYawPitchRoll(out var yaw, out var pitch, out var roll);

            // The angles are passed as x = pitch, y = roll, z = yaw and applied in ZXY order.
            await faceTransform.FaceObject.SetRotation(new Vector3D(pitch, roll, yaw), "ZXY");

            await Add(faceTransform);
        }
    }
}
