/*
 * Side-pane component that lists the measurements for the current asset or, in point cloud mode,
 * for the viewer position, and keeps the viewer's measurement engine and an edit panel in step
 * with that list. When the panel becomes visible it claims modal mode, starts the engine, hides
 * point cloud layers in a toggleable spherical view and disables tag layers. When it is hidden it
 * releases modal mode, restores the cached layer setting and stops the engine. Create and edit
 * flows switch IsInCreateMode, IsInEditMode and the animation flags around fixed delays, so the
 * width styles and transitions can render between steps. Engine, panel and service events are
 * subscribed on first render; the engine and service handlers are removed in DisposeAsync.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Measurements;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.Panels;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.FontIcons;
using Telerik.SvgIcons;

namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    public partial class MeasurementSidePane : ComponentBase, IPanel, IAsyncDisposable
    {
        #region Fields

        /// <summary>
        /// True only when point cloud layers were visible, and so were hidden, on opening in a view
        /// that can toggle; on close it triggers the restore and is then reset to false.
        /// </summary>
        private bool pointCloudLayerSettingCachedForPhotogrammetry;

        /// <summary>
        /// Asset from the previous parameter set, compared by reference to detect that a different
        /// asset was passed in.
        /// </summary>
        private Asset? lastAsset;

        /// <summary>
        /// Viewer position of the last position-based load; an asset-based load sets it to zero, so
        /// a later position-based load normally fetches again.
        /// </summary>
        private Vector3D lastLoadPosition;

        /// <summary>
        /// Hotspot radius of the last position-based load; a change forces a new fetch even when
        /// the position is unchanged.
        /// </summary>
        private double lastTagHotspotRadius;

        /// <summary>
        /// Id of the asset whose measurements were last loaded; position-based loads set it to
        /// null, so returning to that asset fetches again.
        /// </summary>
        private AssetId? lastAssetIdLoaded;

        private MeasurementEdit editPanel;

        #endregion

        #region Cascaded properties

        [CascadingParameter] public Project CurrentProject { get; set; } = default!;

        [Inject] public virtual PointCloudCrossHairManager? PointCloudCrossHairManager { get; set; } = default!;

        [Inject] public ModalManager ModalManager { get; set; } = default!;

        [Inject] public virtual IFeatureFlags Features { get; set; } = default!;

        [Inject] public PromptDialogService PromptDialogService { get; set; } = default!;

        [Inject] protected SecurityContext SecurityContext { get; set; } = default!;

        [Inject] public MeasurementService MeasurementService { get; set; } = default!;

        #endregion

        #region Parameters

        /// <summary>
        /// OnAfterRenderAsync and most handlers dereference this directly, so it must be supplied
        /// before the first render.
        /// </summary>
        [Parameter]
        public virtual ThreeViewer? Viewer { get; set; }

        [Parameter]
        [EditorRequired]
        public ProjectActiveTab ProjectActiveTab { get; set; }

        [EditorRequired]
        [Parameter]
        public virtual Asset? Asset { get; set; } = default;

        /// <summary>
        /// Invoked after the panel is toggled and after the list is reloaded, so the parent can
        /// re-render.
        /// </summary>
        [EditorRequired]
        [Parameter]
        public Action Refresh { get; set; } = default!;

        [EditorRequired]
        [Parameter]
        public Action ReloadMeasurements { get; set; } = default!;

        #endregion

        #region Properties

        /// <summary>
        /// Assigned from the viewer in ReloadMeasurementList; SelectTab reads the engine's current
        /// measurement through it.
        /// </summary>
        protected ViewerMeasurementEngine ViewerMeasurementEngine { get; set; } = default!;

        /// <summary>
        /// Stays unassigned until LoadMeasurementList first fetches a list.
        /// </summary>
        public IList<Measurement> Measurements { get; private set; } = default!;

        public Panel Panel { get; set; } = default!;

        /// <summary>
        /// False when Panel has not been set.
        /// </summary>
        public bool IsOpen => Panel?.IsOpen == true;

        /// <summary>
        /// Uses the same width for flex-basis and width, e.g. "flex: 0 0 440px !important; width:
        /// 440px !important;" once a tab is selected.
        /// </summary>
        public string RightPanelOpenStyle => $"flex: 0 0 {MeasurementResultClass} !important; width: {MeasurementResultClass} !important;";

        [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

        public MeasurementEdit EditPanel
        {
            get => editPanel;
            set => editPanel = value;
        }

        public MeasurementControl MeasurementControl { get; set; }

        public MeasurementType SelectedTab { get; set; } = MeasurementType.None;

        public Measurement SelectedMeasurementModel { get; set; }

        public IMeasurement SelectedMeasurement { get; set; }

        public bool IsInEditMode { get; private set; } = false;

        public bool IsInCreateMode { get; private set; } = false;

        public bool IsOpenAnimating { get; private set; } = false;

        public bool IsCloseAnimating { get; private set; } = false;

        /// <summary>
        /// Narrows the result list to 440px when a tab is selected or a create flow is active;
        /// otherwise the list takes the full width.
        /// </summary>
        private string MeasurementResultClass => SelectedTab != MeasurementType.None || IsInCreateMode ? "440px" : "100%";

        /// <summary>
        /// The edit area gets the remaining width only in create mode with a tab selected, e.g.
        /// 760px of a 1200px container; otherwise it collapses to 0px.
        /// </summary>
        private string MeasurementEditClass => IsInCreateMode && SelectedTab != MeasurementType.None ?
            "calc(100% - 440px)" : "0px";

        public virtual bool IsViewerMeasuring => ViewerMeasurementEngine?.IsMeasuring == true;

        public string MeasurementTooltipText
        {
            get
            {
                if (IsInVrMode)
                    return Loc[nameof(ModelClientStrings.MeasurementMeasureDisabledInVr)];

                return Loc[nameof(ModelClientStrings.Measurement)];
            }
        }

        /// <summary>
        /// Disabled in VR and for assets whose poster manifest width is 1. When the view cannot
        /// toggle modes, it is enabled only in spatial splat mode with a splat mesh. Otherwise,
        /// including when Viewer or View is null (null compared to false is not equal), it is
        /// enabled.
        /// </summary>
        public virtual bool IsEnabled
        {
            get
            {
                if (IsInVrMode)
                    return false;

                if (Asset?.PosterManifest?.Width == 1)
                    return false;

                return Viewer?.View?.CanToggleViewMode == false ?
                    Viewer?.View?.IsSpatialSplatMode == true && CurrentProject.VisualSettings.SplatHasMesh == true :
                    true;
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Subscribes only on the first render, so later renders do not attach the same handlers
        /// again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                Viewer.ViewerMeasurementEngine.MeasurementChanged += ViewerMeasurementEngine_OnMeasurementChanged;
                Panel.PanelVisiblityChanged += Panel_PanelVisiblityChanged;
                MeasurementService.ReloadMeasurementsEvent += MeasurementService_ReloadMeasurementsEvent;
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// A new asset reference reloads the list and leaves edit and create mode, but only while
        /// the panel is open; a closed panel only records the asset.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            if (Asset != lastAsset)
            {
                lastAsset = Asset;

                if (Panel?.IsOpen == true)
                {
                    await GetMeasurementsInView();
                    IsInEditMode = false;
                    IsInCreateMode = false;
                    StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Visibility is toggled first, so IsOpen already reflects the new state when deciding
        /// whether to load.
        /// </summary>
        public async Task ToggleVisibilityAndRefreshAsync()
        {
            Panel.ToggleVisibility();

            if (Panel.IsOpen)
            {
                await GetMeasurementsInView();
            }

            Refresh?.Invoke();
        }

        /// <summary>
        /// Adapts the event's void signature to the Task-returning handler.
        /// </summary>
        private async void Panel_PanelVisiblityChanged(object? s, bool v)
        {
            await Panel_VisibilityChanged(s, v);
        }

        private Task Panel_VisibilityChanged(object? s, bool v)
        {
            return IsOpenMethod(v);
        }

        /// <summary>
        /// Handles both directions: the visible branch sets up modal mode, the engine and the
        /// layers, then returns; the code after it runs only on hide.
        /// </summary>
        private async Task IsOpenMethod(bool isVisible)
        {
            if (isVisible)
            {
                ModalOptions options = new ModalOptions()
                {
                    AssetChip = true,
                    AssetHotspotNavigation = true,
                    ToggleTagPanel = true,
                    ViewModeSwitcher = true
                };

                // If another owner holds modal mode, the panel closes itself and the engine is not
                // started.
                if (!ModalManager.TryStartModalMode(ModalOwner.MeasurementSidePane, options))
                {
                    CloseDialog();
                    return;
                }

                // The engine is started, then a point measurement is started and stopped, so the
                // pane opens with no measurement in progress.
                await Viewer.ViewerMeasurementEngine.StartEngine();
                await Viewer.ViewerMeasurementEngine.StartMeasurement(MeasurementType.Point);
                await Viewer.ViewerMeasurementEngine.StopMeasurement(true);

                // Point cloud layers are cached and hidden only when the spherical image viewer
                // can toggle its view; the cache stays false otherwise.
                if (Viewer.SphericalImageViewer?.CanToggleView == true)
                {
                    pointCloudLayerSettingCachedForPhotogrammetry = Viewer.DatasetState.GetLayerVisibility(R2SViewer.Core.Layer.PointCloudLayers);

                    if (pointCloudLayerSettingCachedForPhotogrammetry == true)
                    {
                        Viewer.DatasetState.SetLayerVisibility(R2SViewer.Core.Layer.PointCloudLayers, false);
                    }
                }

                DisableTagLayers();

                return;
            }

            ModalManager.TryStopModalMode(ModalOwner.MeasurementSidePane);
            await SelectTab(SelectedTab, false);

            // Restores visibility only if it was hidden on open, then clears the flag so a second
            // close does not restore again.
            if (pointCloudLayerSettingCachedForPhotogrammetry == true)
            {
                Viewer.DatasetState.SetLayerVisibility(R2SViewer.Core.Layer.PointCloudLayers, pointCloudLayerSettingCachedForPhotogrammetry);
                pointCloudLayerSettingCachedForPhotogrammetry = false;
            }

            // Re-applies dataset layer state after the restore so the viewer's layers match it.
            await Viewer.LayerManager.UpdateFromDatasetState(false);

            if (Viewer.ViewerMeasurementEngine != null)
            {
                await Viewer.ViewerMeasurementEngine.StopEngine();

                Viewer.RequestRedraw();
            }
        }

        /// <summary>
        /// Adapts GetMeasurementsInView to a void callback.
        /// </summary>
        private async void UpdateMeasurementsTimer()
        {
            await GetMeasurementsInView();
        }

        /// <summary>
        /// When any engine measurement is being edited or created, a forced full reload is started
        /// first, without being awaited. Both branches close edit or create mode and return true.
        /// </summary>
        public async Task<bool> HandleBackNavigation()
        {
            if (Viewer.ViewerMeasurementEngine.Measurements.Any(m => m.IsEditing || m.IsInCreateMode))
            {
                ReloadAllMeasurements();

                await CloseEditOrCreateMode(true);

                return true;
            }
            else
            {
                await CloseEditOrCreateMode(true);

                return true;
            }
        }

        /// <summary>
        /// Raises the close animation flag and renders, then waits 300ms so the transition can play
        /// before the modes are cleared. HasCreatedOrLoadedEntity is cleared before
        /// GetMeasurementsInView runs and again at the end, after the engine's own mode flags and
        /// the selected model are reset.
        /// </summary>
        public async Task CloseEditOrCreateMode(bool returnToView)
        {
            IsOpenAnimating = false;
            IsCloseAnimating = true;

            if (EditPanel != null)
            {
                EditPanel.HasCreatedOrLoadedEntity = false;
            }

            if (returnToView)
            {
                await GetMeasurementsInView(true);
            }

            StateHasChanged();

            await Task.Delay(TimeSpan.FromMilliseconds(300));

            IsInEditMode = false;
            IsInCreateMode = false;
            IsOpenAnimating = false;
            IsCloseAnimating = false;
            StateHasChanged();

            Viewer.ViewerMeasurementEngine.IsInEditMode = false;
            Viewer.ViewerMeasurementEngine.IsInCreateMode = false;
            SelectedMeasurementModel = null;
            if (EditPanel != null) EditPanel.HasCreatedOrLoadedEntity = false;
            StateHasChanged();
        }

        /// <summary>
        /// Skips the reload while the panel is closed or while the edit panel holds a created or
        /// loaded entity. The list is fetched first, then the engine is restarted and either given
        /// that list or cleared when it is empty.
        /// </summary>
        private async Task ReloadMeasurementList(bool forceReload = false)
        {
            if (Panel?.IsOpen == true && EditPanel?.HasCreatedOrLoadedEntity != true)
            {
                ViewerMeasurementEngine = Viewer?.ViewerMeasurementEngine;

                if (ViewerMeasurementEngine != null)
                {
                    await LoadMeasurementList(forceReload);
                    await ViewerMeasurementEngine.StopEngine();
                    await ViewerMeasurementEngine.StartEngine();
                    ViewerMeasurementEngine.Viewer.RequestRedraw();

                    if (Measurements.Any())
                    {
                        await Viewer.ViewerMeasurementEngine.ReloadMeasurement(Measurements, Viewer.Scene);
                    }
                    else
                    {
                        await Viewer.ViewerMeasurementEngine.Clear();
                    }

                    await DisableTagLayers();

                    Refresh?.Invoke();
                }
            }
        }

        /// <summary>
        /// The measurement service event always forces a full reload.
        /// </summary>
        private void MeasurementService_ReloadMeasurementsEvent()
        {
            ReloadAllMeasurements();
        }

        /// <summary>
        /// The reload task is discarded, so callers return before the list and engine are
        /// refreshed.
        /// </summary>
        public void ReloadAllMeasurements()
        {
            _ = ReloadMeasurementList(true);
        }

        private async void ViewerMeasurementEngine_OnMeasurementChanged(object? s, MeasurementChangedEventArgs e)
        {
            await ViewerMeasurementEngine_MeasurementChanged(s, e);
        }

        /// <summary>
        /// Position-based loading applies when there is no asset or the view is in point cloud
        /// mode. It fetches only when forced or when the position or radius changed: a move from
        /// (0,0,0) to (1,0,0) with the same radius fetches, while an unchanged position and radius
        /// keep the current list. Asset-based loading fetches only when forced or when the asset id
        /// differs from the last one loaded.
        /// </summary>
        private async Task LoadMeasurementList(bool forceReload = false)
        {
            if (Asset == null || Viewer?.View?.IsPointCloudMode == true)
            {
                if (forceReload ||
                    Viewer.View.Position != lastLoadPosition ||
                    CurrentProject.VisualSettings.TagHotspotRadius != lastTagHotspotRadius)
                {
                    lastLoadPosition = Viewer.View.Position;
                    lastTagHotspotRadius = CurrentProject.VisualSettings.TagHotspotRadius;
                    lastAssetIdLoaded = null;

                    var measurements = await CurrentProject.Measurements.GetMeasurementsForPosition(Viewer.View.Position, CurrentProject.VisualSettings.TagHotspotRadius);
                    Measurements = measurements.ToList();
                }

                return;
            }

            if (forceReload ||
                Asset.AssetId != lastAssetIdLoaded)
            {
                // Zeroing the position cache makes a later switch to position-based loading fetch
                // again.
                lastAssetIdLoaded = Asset.AssetId;
                lastLoadPosition = Vector3D.Zero;
                lastTagHotspotRadius = 0;

                var measurements = await CurrentProject.Measurements.GetMeasurementsForAsset(Asset);
                Measurements = measurements.ToList();

                return;
            }
        }

        /// <summary>
        /// A completed measurement re-runs SelectTab with the current tab, which reloads the edit
        /// panel in create mode; every change triggers a re-render.
        /// </summary>
        private async Task ViewerMeasurementEngine_MeasurementChanged(object? s, MeasurementChangedEventArgs e)
        {
            if (e.Trigger == MeasurementChangedTrigger.MeasurementCompleted)
            {
                await SelectTab(SelectedTab, false);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Updates the control's tab only when it differs and waits 20ms afterwards. Create mode is
        /// set and rendered, then another 20ms passes before EditPanel.LoadEntity, then the open
        /// animation runs for 300ms. The toEnable argument is not read.
        /// </summary>
        public async Task SelectTab(MeasurementType tab, bool toEnable, Tag? associatedTag = null)
        {
            if (MeasurementControl.SelectedTab != tab)
            {
                await MeasurementControl.SelectTab(tab, true, associatedTag);

                await Task.Delay(20);
            }

            SelectedTab = tab;
            SelectedMeasurement = ViewerMeasurementEngine.CurrentMeasurement;

            if (EditPanel != null)
            {
                EditPanel.HasCreatedOrLoadedEntity = false;
            }

            IsInCreateMode = true;
            IsInEditMode = false;
            StateHasChanged();

            await Task.Delay(TimeSpan.FromMilliseconds(20));

            if (EditPanel != null)
            {
                await EditPanel.LoadEntity(associatedTag);
            }

            IsOpenAnimating = true;
            IsCloseAnimating = false;
            StateHasChanged();

            await Task.Delay(TimeSpan.FromMilliseconds(300));

            IsOpenAnimating = false;
            IsCloseAnimating = false;
            StateHasChanged();
        }

        /// <summary>
        /// measurementId must have a value, since .Value on a null nullable throws. Edit mode is
        /// set before fetching so the edit panel renders in edit layout.
        /// </summary>
        public async Task LoadMeasurement(MeasurementId? measurementId)
        {
            if (EditPanel != null)
            {
                EditPanel.HasCreatedOrLoadedEntity = false;
            }

            IsInEditMode = true;
            IsInCreateMode = false;

            await GetMeasurement(measurementId.Value);
            StateHasChanged();

            if (EditPanel != null)
            {
                await EditPanel.LoadEntity();
            }

            IsOpenAnimating = true;
            IsCloseAnimating = false;
            StateHasChanged();

            await Task.Delay(TimeSpan.FromMilliseconds(300));

            IsOpenAnimating = false;
            IsCloseAnimating = false;
            StateHasChanged();
        }

        /// <summary>
        /// Clears the selected model and renders first, so the edit panel does not show the
        /// previous measurement while loading. A negative id such as -1 triggers a full list reload
        /// instead of a fetch. Otherwise the project model and the matching engine measurement are
        /// both looked up by the same id.
        /// </summary>
        private async Task GetMeasurement(MeasurementId measurementId)
        {
            if (SelectedMeasurementModel != null)
            {
                SelectedMeasurementModel = null;
            }

            StateHasChanged();

            if (measurementId.Value < 0)
            {
                ReloadAllMeasurements();

                return;
            }

            SelectedMeasurementModel = await CurrentProject.Measurements.GetMeasurement(measurementId);
            if (EditPanel != null) EditPanel.HasCreatedOrLoadedEntity = false;
            SelectedMeasurement = Viewer.ViewerMeasurementEngine.GetMeasurementFromModel(measurementId);

            StateHasChanged();
        }

        /// <summary>
        /// After a 100ms delay, re-enables the tag layer and disables the cursor and drag-drop
        /// sphere layers on both the 2D overlay and perspective cameras; point cloud layers are
        /// re-enabled only in point cloud mode.
        /// </summary>
        private async Task Restart()
        {
            await Task.Delay(100);

            await Viewer.LayerManager.Enable(Viewer.Scene.PrimaryOverlay2DCamera,
                            R2SViewer.Core.Layer.Tag
                        );

            await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryOverlay2DCamera,
                R2SViewer.Core.Layer.Cursor, R2SViewer.Core.Layer.DragDropSphere
            );

            await Viewer.LayerManager.Enable(Viewer.Scene.PrimaryPerspectiveCamera,
                                R2SViewer.Core.Layer.Tag
                            );

            await Viewer.LayerManager.Disable(Viewer.Scene.PrimaryPerspectiveCamera,
                R2SViewer.Core.Layer.Cursor, R2SViewer.Core.Layer.DragDropSphere
            );

            if (Viewer.View.IsPointCloudMode)
            {
                await Viewer.LayerManager.EnablePointCloud();
            }
        }

        /// <summary>
        /// Only Point, Linear and Annotation reach the engine; None and any other type are ignored.
        /// </summary>
        public async Task SetTabSelection(MeasurementType tab, bool toEnable)
        {
            switch (tab)
            {
                case MeasurementType.Point:
                    await Viewer.ViewerMeasurementEngine.ChangeMeasurementMode(toEnable, MeasurementType.Point);
                    break;
                case MeasurementType.Linear:
                    await Viewer.ViewerMeasurementEngine.ChangeMeasurementMode(toEnable, MeasurementType.Linear);
                    break;
                case MeasurementType.Annotation:
                    await Viewer.ViewerMeasurementEngine.ChangeMeasurementMode(toEnable, MeasurementType.Annotation);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes the engine and service handlers, releases modal mode, then switches the
        /// engine to no measurement mode and clears it.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            Viewer.ViewerMeasurementEngine.MeasurementChanged -= ViewerMeasurementEngine_OnMeasurementChanged;
            ModalManager.TryStopModalMode(ModalOwner.MeasurementSidePane);
            MeasurementService.ReloadMeasurementsEvent -= MeasurementService_ReloadMeasurementsEvent;

            await Viewer.ViewerMeasurementEngine.ChangeMeasurementMode(false, MeasurementType.None);
            await Viewer.ViewerMeasurementEngine.Clear();
        }

        #region EventHandlers

        /// <summary>
        /// Adapts CancelMeasurement to a void callback.
        /// </summary>
        public async void DeleteMeasurementFromList(IMeasurement measurement, bool shouldDelete = true)
        {
            await CancelMeasurement(measurement, shouldDelete);
        }

        /// <summary>
        /// Resets the selected tab on both the pane and the control before anything else. The
        /// measurement is deleted and layers are restored only when shouldDelete is true; edit or
        /// create mode is always closed.
        /// </summary>
        private async Task CancelMeasurement(IMeasurement measurement, bool shouldDelete)
        {
            SelectedTab = MeasurementType.None;
            MeasurementControl.SelectedTab = MeasurementType.None;

            if (shouldDelete)
            {
                await DeleteMeasurement(measurement);
                await Restart();
            }

            await CloseEditOrCreateMode(true);
        }

        /// <summary>
        /// Stops the active measurement after deleting it, so the engine leaves measuring mode.
        /// </summary>
        private async Task DeleteMeasurement(IMeasurement measurement)
        {
            await Viewer.ViewerMeasurementEngine.Delete(measurement);
            await Viewer.ViewerMeasurementEngine.StopMeasurement(true);
        }

        /// <summary>
        /// Disabling and then enabling the same tab resets the engine's measurement mode.
        /// </summary>
        private async Task TabSelectionChanged()
        {
            await SetTabSelection(SelectedTab, false);
            await SetTabSelection(SelectedTab, true);
        }

        /// <summary>
        /// Turns off the previously selected tab before enabling a new one. SelectedTab changes
        /// only outside create mode, so an open create flow keeps its tab.
        /// </summary>
        private async Task ChangeTabSelection(MeasurementType tab, bool toEnable)
        {
            if (toEnable && SelectedTab != MeasurementType.None)
            {
                await SetTabSelection(SelectedTab, false);
            }

            await SetTabSelection(tab, toEnable);

            if (!IsInCreateMode)
            {
                SelectedTab = toEnable ? tab : MeasurementType.None;
            }

            StateHasChanged();
        }

        #endregion EventHandlers

        #region DialogRegion

        /// <summary>
        /// Does nothing if Panel has not been set.
        /// </summary>
        public void OpenDialog()
        {
            if (Panel != null)
            {
                Panel.IsOpen = true;
            }
        }

        /// <summary>
        /// Does nothing if Panel has not been set; IsOpenMethod calls this when modal mode cannot
        /// be claimed.
        /// </summary>
        public void CloseDialog()
        {
            if (Panel != null)
            {
                Panel.IsOpen = false;
            }
        }

        #endregion

        #endregion
    }
}
