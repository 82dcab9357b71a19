using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ThreeCS;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Tweens;
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class R2SScene
{
    public R2SScene(Three three, GlobalVisualSettings globalVisualSettings)
    {
        this.three = three;
        this.globalVisualSettings = globalVisualSettings;
        // The far plane follows the point cloud render distance, and depth is far minus near.
        // Example: 100 gives 99.99.
        CameraFar = globalVisualSettings.PointCloudRenderDistance;
        CameraDepth = CameraFar - CameraNear;
        drawables = new List<IDrawable>();
        updateables = new List<IUpdateable>();
        updateablesPendingRemoval = new List<IUpdateable>();
        tweens = new List<MoveAndRotateTween>();
    }

    /// <summary>
    /// The older name of <see cref="InitializeScene"/>.
    /// </summary>
    public ValueTask Initalize(WindowInfo windowInfo, LayerManager layerManager) => InitializeScene(layerManager, windowInfo);

    /// <summary>
    /// Adds something (a tween, say) to be updated each frame.
    /// </summary>
    public void AddUpdateable(IUpdateable updateable)
    {
        updateables.Add(updateable);
        // Tweens are also kept in their own list for HasActiveTweens and LastTweenUnloaded.
        if (updateable is MoveAndRotateTween tween)
            tweens.Add(tween);
    }

    /// <summary>
    /// Adds something that lasts a while, a tween say (the older name of <see cref="AddUpdateable"/>).
    /// </summary>
    public void AddDuration(IUpdateable updateable) => AddUpdateable(updateable);

    /// <summary>
    /// Removes an updateable at the end of the frame (see <see cref="CleanUp"/>), as it may be removed while the frame updates it.
    /// </summary>
    public void ScheduleRemove(IUpdateable updateable)
    {
        // The updateable stays in the list, and is still updated, until CleanUp runs.
        updateablesPendingRemoval.Add(updateable);
    }

    /// <summary>
    /// Removes the updateables scheduled for removal; tells the listeners when the last tween is gone.
    /// </summary>
    public void CleanUp()
    {
        // With nothing pending, LastTweenUnloaded is not raised either.
        if (updateablesPendingRemoval.Count == 0)
            return;

        var removedTween = false;
        foreach (var updateable in updateablesPendingRemoval)
        {
            updateables.Remove(updateable);
            // A tween that was not in the list does not set removedTween.
            if (updateable is MoveAndRotateTween tween)
                removedTween |= tweens.Remove(tween);
        }

        updateablesPendingRemoval.Clear();

        // This fires only when this cleanup removed a tween and none remain.
        if (removedTween && tweens.Count == 0)
            LastTweenUnloaded?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Removes every drawable from the scene but those of the given types.
    /// </summary>
    public ValueTask RemoveExceptType(Scene scene, params Type[] types) => RemoveAll(scene, false, types);

    /// <summary>
    /// The name of one of the scene's cameras, for the log.
    /// </summary>
    private string GetCameraName(IR2SPerspectiveCamera camera) =>
        camera == PrimaryPerspectiveCamera ? "Primary perspective camera"
        : camera == SecondaryPerspectiveCamera ? "Secondary perspective camera"
        : camera == PointCloudCrossHairCamera ? "Point cloud cross hair camera"
        : camera == Perspective2DCamera ? "2D perspective camera"
        : camera == Perspective3DCamera ? "3D perspective camera"
        : "Perspective camera";
}
