using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages;

class TileDebugOverlayHelper(ThreeCS.Three three)
{
    /// <summary>
    /// Gets a reference to <see cref="ThreeCS.Three"/>.
    /// </summary>
    public ThreeCS.Three Three => three;

    /// <summary>
    /// Builds a label showing the tile position, attaches it to the face object and keeps its
    /// texture, material and mesh on the tile drawable.
    /// </summary>
    public async Task DrawLabelTileOverlay(
        TileImageDrawable tileImageDrawable,
        PlaneGeometry planeGeometry,
        Vector3D position,
        int? level,
        R2S.R2SViewer.ThreeCS.Drawables.FaceDrawable drawable)
    {
        // create the label texture
        var labelTexture = await TextTexture.CreateAsync(Three,
            tileImageDrawable.TileInfo.TilePosition.ToString(), 256, 256, "#129912", "rgba(255, 255, 255, 0.5)", "left", "center", "32px sans-serif", true, 0.16667, 0, 0, "none");

        // create the label material
        var labelMaterial = await MeshBasicMaterial.CreateAsync(Three, 0xFFFFFF, labelTexture, Blending.NormalBlending, transparent: true);

        // create the label mesh
        var labelMesh = await Three.CreateMesh(planeGeometry, labelMaterial);
        labelMesh.SetPosition(position);
        // Set leaves only this sub-asset's layer enabled, so only cameras with that layer see the
        // label.
        labelMesh.Layers.Set((uint)tileImageDrawable.TileInfo.TilePosition.SubAssetIndex);

        // A null level makes the sum null; level 3 gives -996, which draws before higher levels.
        await Three.SetAsync(labelMesh, "renderOrder", -999 + level);

        // add label mesh to face object
        await drawable.FaceObject.Add(labelMesh);

        // keep references to our tree objects
        tileImageDrawable.LabelTexture = labelTexture;
        tileImageDrawable.LabelMaterial = labelMaterial;
        tileImageDrawable.LabelMesh = labelMesh;
    }
}
