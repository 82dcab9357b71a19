/*
 * A Blazor component that lets the user pick a 3D point in a viewer, with a minimap viewer showing
 * the chosen point. StartSettingPosition enters modal mode, subscribes to viewer clicks, disables
 * several overlay layers, and may prepare a split screen and start the measurement engine. Viewer
 * clicks and measurement events then update the shared Position, Pan and Tilt values. For assets
 * that allow M360 point selection and are not flat, the point is worked out from two pan/tilt
 * readings taken in a split view. Save, remove and cancel raise their callbacks and end in
 * StopSettingPosition, which undoes the setup; skip only raises its callback.
 */
using System.Numerics;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.SelectionHelper;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using static WELSAVEL.R2S.R2SViewer.Core.ViewMode;
using Position3D = WELSAVEL.R2S.Core.DataTransfer.Vector3D;
using TilesView = WELSAVEL.R2S.Model.Client.Components.ThreeViewer.SplitViewerUtility;

namespace WELSAVEL.R2S.Model.Client.Components.PointSelection;

public partial class PointSelectionTool : ComponentBase, IAsyncDisposable
{
    #region Dependencies

    [Inject] protected IJSRuntime JSRuntime { get; set; }
    [Inject] public virtual PointCloudCrossHairManager PointCloudCrossHairManager { get; set; }
    [Inject] public ModalManager ModalManager { get; set; }
    [Inject] public PromptDialogService PromptDialogService { get; set; }

    #endregion
    [CascadingParameter]
    public Project CurrentProject { get; set; }

    /// <summary>
    ///     Viewer to select the point from.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public IPointSelectionViewer Viewer { get; set; }

    /// <summary>
    ///     Minimap viewer that shows the selected point.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public IPointSelectionViewer MinimapViewer { get; set; }

    /// <summary>
    ///     Whether auto save is enabled after a change in markers.
    /// </summary>
    [Parameter]
    public bool AutoSave { get; set; }

    /// <summary>
    ///     The alternate confirmation dialog text when saving a point.
    /// </summary>
    [Parameter]
    public string AlternateConfirmationDialogText { get; set; }

    /// <summary>
    ///     Dragging engine.
    /// </summary>
    public PointDragEngine DragEngine { get; set; }

    /// <summary>
    ///     Measuring engine.
    /// </summary>
    public ViewerMeasurementEngine ViewerMeasurementEngine { get; set; }

    /// <summary>
    ///     The selected position, if any is set.
    /// </summary>
    public Position3D? Position { get; set; }

    /// <summary>
    ///     The selected pan value, if any is set.
    /// </summary>
    public double? Pan { get; set; }

    /// <summary>
    ///     The selected tilt value, if any is set.
    /// </summary>
    public double? Tilt { get; set; }

    /// <summary>
    /// First of the two pan/tilt readings used in UpdatePositionDataForMeasurementPair, with X
    /// holding pan and Y holding tilt; it is cleared once a position has been computed.
    /// </summary>
    public Vector2D? LowerPanAndTilt { get; set; }

    /// <summary>
    /// Second pan/tilt reading. It is set only after both angle checks pass and is cleared again in
    /// the same call.
    /// </summary>
    public Vector2D? UpperPanAndTilt { get; set; }

    /// <summary>
    /// Latest TagPositionPoint reported by the measurement engine; it is replaced only when a
    /// different instance arrives.
    /// </summary>
    public TagPositionPoint TagPositionPoint { get; private set; }
    /// <summary>
    /// A non-null HeightOffset counts as having coordinates. It gates the drag restart on clicks
    /// and measurements, and whether the measurement engine starts.
    /// </summary>
    public bool DoesAssetHaveCoordinates => Viewer.Asset.HeightOffset != null;

    #region Events

    /// <summary>
    ///     Raised when the user saves the position.
    /// </summary>
    [Parameter]
    public EventCallback<Position3D?> OnSaved { get; set; }

    /// <summary>
    ///     Raised when the user cancels setting the position.
    /// </summary>
    [Parameter]
    public EventCallback<Position3D?> OnClosed { get; set; }

    /// <summary>
    ///     Raised when a user skips setting the position. This raised when <see cref="isSkipButtonVisible" /> is true.
    /// </summary>
    [Parameter]
    public EventCallback<Position3D?> OnSkipped { get; set; }

    #endregion

    /// <summary>
    /// Most methods dereference this without a null check, so it must be assigned before
    /// StartSettingPosition; only CanEnableScope tolerates null, returning false.
    /// </summary>
    public SharedSelectionHelper SelectionHelper { get; set; }

    /// <summary>
    /// True between StartSettingPosition and StopSettingPosition; DisposeAsync uses it to decide
    /// whether teardown is still needed.
    /// </summary>
    protected bool IsVisible { get; set; }
    bool isSkipButtonVisible { get; set; }
    public bool IsPointCloudScopeEnabled => PointCloudCrossHairManager.IsPointCloudScopeEnabled;
    /// <summary>
    /// Elevation and top-down modes count as 2D selection, and in those modes clicks also compute
    /// pan and tilt.
    /// </summary>
    bool Is2DSelection => Viewer.View.ViewMode is FrontElevation or LeftElevation or RightElevation or RearElevation or TopDown;
    public bool CanEnableScope => SelectionHelper?.CanPointCloudScopeBeUsed() ?? false;
    /// <summary>
    /// Reading Position.Value throws when Position is null; a position with X=1, Y=2, Z=3 gives "1,
    /// 2, 3".
    /// </summary>
    public string CopyText => $"{Position!.Value.X}, {Position!.Value.Y}, {Position!.Value.Z}";

    #region Code behind members

    [Inject]
    IStringLocalizer<ModelClientStrings> Loc { get; set; }

    /// <summary>
    /// Prevents Viewer.Clicked from being subscribed twice when StartSettingPosition runs
    /// repeatedly; StopSettingPosition resets it.
    /// </summary>
    bool areViewerEventsSetup;
    /// <summary>
    /// Created in StartSettingPosition only for assets that allow M360 point selection;
    /// HideSplitScreen and the measurement-pair logic rely on it.
    /// </summary>
    TilesView splitViewerUtility;

    #endregion

    /// <summary>
    ///     Starts setting the position based on the given <paramref name="position" />.
    /// </summary>
    /// <param name="position">Position to set, if any.</param>
    public async Task StartSettingPosition(Position3D? position)
    {
        IsVisible = true;
        // The given position is applied only when a drag engine exists; otherwise it is ignored
        // and Position keeps its prior value.
        if (DragEngine is not null && position != null)
        {
            Position = position;
            await DragEngine.StartPointDragging(position);
            SelectionHelper.UpdateTagPositionPointDrawables(position, Viewer, MinimapViewer);
        }

        await SelectionHelper.StartSettingPosition();
        // Reuses the existing subscription on a repeated start.
        if (!areViewerEventsSetup)
        {
            Viewer.Clicked += Viewer_Clicked;
            areViewerEventsSetup = true;
        }

        // The result of TryStartModalMode is not checked.
        ModalManager.TryStartModalMode(ModalOwner.PointSelectionTool);
        // The same four layers are disabled on both the 2D overlay camera and the perspective
        // camera.
        await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryOverlay2DCamera, [Layer.HighlightAssetNavigationMenu, Layer.CornerTags, Layer.PointSelection, Layer.PcCrossHair])!;
        await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryPerspectiveCamera, [Layer.HighlightAssetNavigationMenu, Layer.CornerTags, Layer.PointSelection, Layer.PcCrossHair]);

        if (Viewer.IsAssetM360PointSelectionAllowed)
        {
            splitViewerUtility = new();
            splitViewerUtility.Initalize(Viewer.ViewportManager.Viewports);
        }

        // The engine runs only for assets with coordinates or flat assets. An existing Position is
        // loaded as a placeholder measurement, while no Position starts a fresh point measurement.
        if (ViewerMeasurementEngine != null)
            if (DoesAssetHaveCoordinates || Viewer.IsAssetFlat)
            {
                await ViewerMeasurementEngine.StartEngine();
                if (Position != null)
                    await ViewerMeasurementEngine.LoadMeasurement(MeasurementType.PointPosition, [Position.Value], MeasurementId.Placeholder);
                else
                    await ViewerMeasurementEngine.StartMeasurement(MeasurementType.PointPosition);
            }
    }

    /// <summary>
    ///     Stops setting the position.
    /// </summary>
    public async Task StopSettingPosition()
    {
        // The split screen is closed first, so the layout is restored before the rest of the
        // teardown.
        if (Viewer.View.IsViewSplit)
            await HideSplitScreen();
        if (DragEngine is not null)
            await DragEngine.StopDragging();
        if (ViewerMeasurementEngine is not null)
        {
            await ViewerMeasurementEngine.StopEngine();
            Viewer.RequestRedraw();
        }

        IsVisible = false;
        Viewer.Clicked -= Viewer_Clicked;
        Position = null;
        // Tag drawables are cleared from the 2D overlay scene in top-down mode and from the image
        // scene otherwise. The cast requires Viewer to be a ThreeViewer.
        ThreeCS.Scene scene = Viewer.Scene.ImageScene;
        if (Viewer.View.ViewMode == TopDown)
            scene = Viewer.Scene.Overlay2DScene;
        if (TagPositionPoint != null)
            await TagPositionPoint.ClearDrawables((ThreeViewer.ThreeViewer)Viewer, scene);
        await SelectionHelper.StopSettingPosition(ModalOwner.PointSelectionTool, OnClosed);
        SelectionHelper.RemoveTagPositionPointDrawables(Viewer, MinimapViewer);
        // Reset so the next start subscribes to Viewer.Clicked again, matching the unsubscribe
        // above.
        areViewerEventsSetup = false;
    }

    /// <summary>
    ///     Cancels setting the position.
    /// </summary>
    public async Task Cancel()
    {
        await StopSettingPosition();
    }

    /// <summary>
    /// Needs splitViewerUtility to be set; StopSettingPosition calls this only when the view is
    /// split.
    /// </summary>
    async Task HideSplitScreen()
    {
        splitViewerUtility.CloseSplitScreen(Viewer.View);
        await Viewer.OnWindowResize();
        Viewer.RequestRedraw();
    }

    /// <summary>
    /// While a translation line is selected and the crosshair is active, the scope viewport is
    /// hidden. On deselection it is shown again only if the scope is enabled and can still be used.
    /// </summary>
    async void PointDragEngine_TranslationLineSelectedChanged(object sender, bool selected)
    {
        if (selected && PointCloudCrossHairManager.IsActive)
        {
            SelectionHelper.HideScopeViewport();
            return;
        }

        if (!selected && PointCloudCrossHairManager.IsPointCloudScopeEnabled && SelectionHelper.CanPointCloudScopeBeUsed())
            await SelectionHelper.ShowScopeViewport();
    }

    public async Task TogglePointCloudScope(bool enabled)
    {
        await SelectionHelper.TogglePointCloudScope(enabled);

    }



    /// <summary>
    /// Writes to the browser clipboard through the navigator.clipboard API; CopyText throws when
    /// Position is null.
    /// </summary>
    public async Task CopyPositionToClipboard()
    {
        string positionString = CopyText;
        await JSRuntime.InvokeVoidAsync("navigator.clipboard.writeText", positionString);
    }

    /// <summary>
    ///     Asynchronously removes the current position after confirming the removal with the user.
    /// </summary>
    /// <remarks>
    ///     This method prompts the user with a confirmation dialog. If the user confirms the action, the position is
    ///     cleared, the save event is invoked with the cleared position and setting the position is stopped.
    /// </remarks>
    /// <returns>A task that represents the asynchronous operation.</returns>
    async Task RemovePosition()
    {
        // Nothing changes unless the user confirms. OnSaved receives null, and only then is
        // selection torn down.
        if (await PromptDialogService.ShowQuestionMessageBoxAsync(ModelClientStrings.RemovePosition, ModelClientStrings.AreYouSureYouWantToRemoveThisPosition))
        {
            Position = null;
            await OnSaved.InvokeAsync(Position);
            await StopSettingPosition();
        }
    }

    /// <summary>
    ///     Saves the position after the user confirms it.
    /// </summary>
    async Task SavePosition()
    {
        // The SaveLabel title is used when the viewer cannot set a position; otherwise
        // SavePosition is used.
        string title = !Viewer.CanSetPosition ? ModelClientStrings.SaveLabel : ModelClientStrings.SavePosition;
        // Any non-null alternate text takes precedence over the default confirmation text.
        string content = AlternateConfirmationDialogText ?? ModelClientStrings.ConfirmSetTagPosition;

        if (await PromptDialogService.ShowWarningMessageBoxAsync(title, content))
        {
            // The current Position is passed as is and may be null.
            await OnSaved.InvokeAsync(Position);
            await StopSettingPosition();
        }
    }

    /// <summary>
    ///     Skips the position by hiding the skip button and invoking the skip callback.
    /// </summary>
    /// <seealso cref="OnSkipped" />
    /// <returns>A task that represents the asynchronous operation.</returns>
    async Task SkipCurrentPosition()
    {
        // Only hides the button and notifies; selection stays active.
        isSkipButtonVisible = false;
        await OnSkipped.InvokeAsync();
    }

    /// <summary>
    ///     Collects the two pan and tilt pairs needed to work out the position from two views.
    /// </summary>
    async Task UpdatePositionDataForMeasurementPair(Position3D screenPosition)
    {
        // On the first reading, the lower pan/tilt is stored and Position is cleared. The split
        // screen opens and the marker is drawn in the main viewer only, with the minimap marker
        // removed.
        if (!LowerPanAndTilt.HasValue)
        {
            LowerPanAndTilt = new Vector2D(Pan.Value, Tilt.Value);
            Position = null;
            await splitViewerUtility.OpenSplitScreen(Viewer, Viewer.WindowInfo);
            await Viewer.UpdateTagPositionPointDrawable(screenPosition);
            await MinimapViewer.RemoveTagPositionPointDrawable();
            return;
        }

        // Once a second reading is stored, further clicks are ignored. If either angle check
        // fails, the click is dropped and the lower reading is kept, so the user can try the
        // second view again.
        if (UpperPanAndTilt.HasValue)
            return;
        if (!MeasurementHelper.AreTiltAnglesValidForDistance(LowerPanAndTilt.Value.Y, Tilt.Value))
            return;
        if (!MeasurementHelper.ArePanAnglesValidForDistance(LowerPanAndTilt.Value.X, Pan.Value))
            return;

        // Distance comes from both readings and the asset height offset. The point is projected
        // from the view position along the lower reading, using a reference angle of 0 when there
        // is no asset view. Pan and tilt are then reset to the lower reading, and both readings
        // are cleared so the next click starts a new pair.
        UpperPanAndTilt = new Vector2D(Pan.Value, Tilt.Value);
        double distance = MeasurementHelper.GetDistanceToIntersectingPoint(LowerPanAndTilt.Value, UpperPanAndTilt.Value, Viewer.Asset.HeightOffset.Value);
        double referenceAngle = Viewer.SphericalImageViewer.AssetView?.ReferenceAngleRadians ?? 0;
        Position = MeasurementHelper.GetIntersectingPoint(Viewer.View.Position, LowerPanAndTilt.Value, referenceAngle, distance);
        Pan = LowerPanAndTilt.Value.X;
        Tilt = LowerPanAndTilt.Value.Y;
        LowerPanAndTilt = null;
        UpperPanAndTilt = null;
        await HideSplitScreen();
    }

    /// <summary>
    /// Only completed or click measurement events that carry a position are handled.
    /// </summary>
    async void ViewerMeasurementEngine_MeasurementChanged(object sender, MeasurementChangedEventArgs e)
    {
        if (e.Trigger != MeasurementChangedTrigger.MeasurementCompleted && e.Trigger != MeasurementChangedTrigger.MeasurementClick)
            return;
        if (!e.Position.HasValue)
            return;

        if (DoesAssetHaveCoordinates)
        {
            await DragEngine.StopDragging();
            await DragEngine.StartPointDragging(e.Position);
        }

        // Adopts a newly reported TagPositionPoint instance and keeps the current one otherwise.
        if (e.Measurement is TagPositionPoint tagPositionPoint && !ReferenceEquals(tagPositionPoint, TagPositionPoint))
            TagPositionPoint = tagPositionPoint;

        if (!TagPositionPoint.IsComplete)
            return;

        // Pan and tilt are derived from the new position, and the measurement is kept running so
        // later clicks keep editing the same point.
        OnPositionChanged(e.Position.Value);
        (Pan, Tilt) = SelectionHelper.GetPanAndTilt(e.Position);
        await ViewerMeasurementEngine.KeepCurrentMeasurementRunning();
    }

    async void Viewer_Clicked(object sender, ViewerClickedEventArgs e)
    {
        if (DoesAssetHaveCoordinates)
        {
            await DragEngine.StopDragging();
            await DragEngine.StartPointDragging(e.Position);
        }

        // A click that starts a drag ends handling here, leaving Position unchanged.
        if (DragEngine?.IsDragActive ?? false)
            return;

        // Non-M360 or flat assets take the clicked position directly; other assets get Position
        // from the two-reading pair.
        if (!Viewer.IsAssetM360PointSelectionAllowed || Viewer.IsAssetFlat)
            Position = e.Position;

        if (Is2DSelection || Viewer.IsAssetM360PointSelectionAllowed)
        {
            (Pan, Tilt) = SelectionHelper.GetPanAndTilt(e.Position);
            if (Viewer.IsAssetM360PointSelectionAllowed)
                await UpdatePositionDataForMeasurementPair(e.Position.Value);
        }

        RaiseAutoSave();
        // Markers are refreshed only when a position exists.
        if (Position.HasValue)
            SelectionHelper.UpdateTagPositionPointDrawables(Position, Viewer, MinimapViewer);
        StateHasChanged();
    }

    /// <summary>
    /// Detaches the drag and measurement handlers, then ends selection if it is still visible.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (DragEngine != null)
        {
            DragEngine.PositionChangedAfterDrag -= PointDragEngine_PositionChanged;
            DragEngine.TranslationLineSelectedChanged -= PointDragEngine_TranslationLineSelectedChanged;
        }

        if (ViewerMeasurementEngine != null)
            ViewerMeasurementEngine.MeasurementChanged -= ViewerMeasurementEngine_MeasurementChanged;

        if (IsVisible)
            await StopSettingPosition();
    }
}
