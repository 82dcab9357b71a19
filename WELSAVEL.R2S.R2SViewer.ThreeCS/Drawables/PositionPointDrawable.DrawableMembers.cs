/*
 * Maps the drawable interface onto PositionPointDrawable's own methods: Create forwards to
 * CreateAsync with its arguments reordered, adding to and removing from a scene call Show and
 * Hide, and Update passes on only the view.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.Core;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

public partial class PositionPointDrawable
{
    public static Task<PositionPointDrawable> Create(Three three, IWindowInfoSource windowInfoSource, bool isFlatViewer, bool isMinimap, Vector3D position, bool canSetPosition, PositionString positionString, bool showPositionLabel, bool isAssetM360)
    {
        return CreateAsync(isFlatViewer, canSetPosition, isMinimap, three, positionString, showPositionLabel, position, isAssetM360, windowInfoSource);
    }

    public Task AddToThreeScene(Scene targetScene) => Show(targetScene);

    public Task RemoveFromThreeScene(Scene scene) => Hide(scene);

    /// <summary>
    /// The simulation time is not used.
    /// </summary>
    public Task Update(IView view, SimulationTime time) => Update(view);
}
