using System;
using System.Threading;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.Model.Client.Services;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// The base component for viewing image and point cloud asset types.
/// Handles basic interactions via key/mouse press/up/move such as navigation and measurement.
/// Also handles specialised classes for point cloud and image viewing and the two associated helper sub classes
/// for each of these asset types.
/// Includes the creation of the ThreeCS engine which is nearly a port of the three.js library. The engine
/// relies heavily on WebGL which handles the rendering of both the images and the point cloud.
/// </summary>
public partial class ThreeViewer : ComponentBase, IAsyncDisposable, IWindowInfoSource, IThreeSource, IPointSelectionViewer, IViewer
{
    /// <summary>
    /// Semaphore used to ensure only one update of the url is happening at a time.
    /// </summary>
    private readonly SemaphoreSlim urlUpdateSemaphoreSlim = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Semaphore used to ensure only one parameters set process is happening at a time.
    /// </summary>
    private readonly SemaphoreSlim parametersSetSemaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Semaphore used to ensure only one DrawPositionSearchMessage process is happening at a time.
    /// </summary>
    private readonly SemaphoreSlim positionSearchDrawableSemaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Semaphore used to ensure only one TagPositionDrawable process is happening at a time.
    /// </summary>
    private readonly SemaphoreSlim tagPositionSearchDrawableSemaphore = new SemaphoreSlim(1, 1);

    /// <summary>
    /// Amount of time in between debounceable blocks of work
    /// </summary>
    private readonly TimeSpan debouncedWorkTimeInterval = TimeSpan.FromMilliseconds(500);

    /// <summary>
    /// Time that has to elapse before we can perform another frame draw.
    /// </summary>
    private readonly TimeSpan maximumNoDrawTime = TimeSpan.FromSeconds(2);

    /// <summary>
    /// Debounce service is used as the mouseover function is drawing twice whenever the mouse moves.
    /// </summary>
    private readonly DebounceService debounceService = new DebounceService(TimeSpan.FromMilliseconds(10));

    /// <summary>
    /// WebGlRenderer loaded in when Initialized
    /// </summary>
    private ThreeCS.WebGlRenderer webGlRenderer;

    /// <summary>
    /// Trigger for determining when the window has been resized and we should call to recalculate the viewport.
    /// </summary>
    private bool needsUpdate = false;

    /// <summary>
    /// Since the event is queued - we need to check if we missed any resize events.
    /// Restricts resizing to where we have initialized the Blazor component completely.
    /// </summary>
    private bool missedResizeEvent = false;

    /// <summary>
    /// Used to determine wheter we only want to route through any javascript to the second pass renderer and shortcut the Blazor rendering pipeline.
    /// If we face stuttrering, we may need to re-enable the rendering.
    /// </summary>
    private bool shouldRenderBlazor = false;

    /// <summary>
    /// Determines whether or not the viewpoint has changed. Used when syncing the view with URL parameters
    /// </summary>
    private bool viewHasChanged = false;

    /// <summary>
    /// Tracks the viewport under the mouse cursor
    /// </summary>
    private Viewport mouseOverViewport;

    /// <summary>
    /// Tracks the viewport under the mouse cursor when the primary pointer was lifted
    /// </summary>
    private Viewport pointerDownViewport;

    public event EventHandler<EventArgs> Initialized;

    public event EventHandler<EventArgs> HotspotCollectionChanged;

    public event EventHandler<EventArgs> ViewerFocussed;

    public event EventHandler<EventArgs> KeyboardEscapeKeyPressed;

    public event EventHandler<EventArgs> KeyboardEnterKeyPressed;

    public event EventHandler<ViewerClickedEventArgs> Clicked;

    public event EventHandler<EventArgs> TagPositionUpdated;

    public event EventHandler<EventArgs> LastTweenUnloaded;

    public event EventHandler<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.ComponentLoadedEventArgs> ComponentLoaded;

    public event EventHandler<EventArgs> AssetChanged;

    public event EventHandler<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.ComponentClickedEventArgs> ComponentClicked;

    public event EventHandler<ViewerResizedEventArgs> Resized;

    /// <summary>
    /// Wraps this component for JS callbacks. A DotNetObjectReference keeps the instance reachable
    /// from JS until disposed.
    /// </summary>
    private Microsoft.JSInterop.DotNetObjectReference<ThreeViewer> dotNetObjectReference;

    /// <summary>
    /// Indicates whether initialise() has completed. Once true, we can start synching the URL
    /// </summary>
    internal bool InitialiseHasCompleted { get; set; } = false;

    /// <summary>
    /// Used to keep track of what we're seeing,and to change viewers should the current asset change
    /// </summary>
    private int? lastSeenAssetId;

    /// <summary>
    /// Used to keep track of what we should be seeing if the current asset changes
    /// </summary>
    private WELSAVEL.R2S.Model.Assets.Asset lastSeenAsset;

    /// <summary>
    /// Used to keep track of the last query seen
    /// </summary>
    private string lastSeenQuery;

    /// <summary>
    /// Time that we last received an interaction.
    /// </summary>
    private TimeSpan lastUpdated = TimeSpan.Zero;

    /// <summary>
    /// Whether or not the mouse is over a markupNote. Triggered by messages that are received.
    /// Used to ensure the <see cref="ViewerMouseOver"/> method is not called over-zealously.
    /// </summary>
    private bool isMouseOverMarkupNote = false;

    /// <summary>
    /// Whether or not debounced work is required.
    /// </summary>
    private bool debouncedWorkRequired = false;

    /// <summary>
    /// Time that we last attempted debounced work.
    /// </summary>
    private TimeSpan lastDebouncedWorkTime = TimeSpan.Zero;

    /// <summary>
    /// Helps to prevent over-zealous pinch zoom calculation. e.g. best effort to stop the number of interactions
    /// from the same position constantly repeating.
    /// </summary>
    private double? previousPinchZoomDifference = null;

    /// <summary>
    /// Indicates if multiple touches are on the screen.
    /// </summary>
    private bool areMultipleTouchesOnScreen;

    /// <summary>
    /// Indicates if pinch zoom has started.
    /// </summary>
    private bool hasStartedPinchZoomGesture;

    public virtual ViewerTooltip ViewerTooltipRef { get; set; }

    private WELSAVEL.R2S.R2SViewer.ThreeCS.Interop.R2SViewerInterop r2sViewerInterop;

    /// <summary>
    /// Used for JS calls such as getNodeNameById against scene references.
    /// </summary>
    public virtual WELSAVEL.R2S.R2SViewer.ThreeCS.Interop.R2SViewerInterop R2SViewerInterop { get => r2sViewerInterop; set => r2sViewerInterop = value; }
    private System.Collections.Generic.Stack<string> lastCursor = new System.Collections.Generic.Stack<string>();

    [Microsoft.AspNetCore.Components.Inject]
    public virtual WELSAVEL.R2S.Model.Client.Components.Measurements.MeasurementService MeasurementService { get; set; }
    public bool isMeasurement360 => IsAssetPointCloudAlignedSpherical; // a measurable (FieldOfView.Tphs) 360° image: one aligned with a point cloud

    [Microsoft.AspNetCore.Components.Inject]
    public WELSAVEL.R2S.Model.Client.Services.MarkupPolygonChangedService MarkupPolygonChangedService { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual WELSAVEL.R2S.Model.Client.Components.DatasetVisibility.IDatasetState DatasetState { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual WELSAVEL.R2S.Model.Client.Components.PositionSearch.PositionSearchState PositionSearchState { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual WELSAVEL.R2S.Model.Client.Components.QuickSearch.QuickSearchState QuickSearchState { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual Microsoft.JSInterop.IJSRuntime JsRuntime { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public System.Net.Http.IHttpClientFactory HttpClientFactory { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    protected Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual Microsoft.AspNetCore.Components.NavigationManager NavigationManager { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    protected WELSAVEL.R2S.Core.Client.Services.ErrorService ErrorService { get; set; }
    [Microsoft.AspNetCore.Components.Inject]
    public WELSAVEL.R2S.Core.Client.Utility.AccessTokenWrapper AccessTokenWrapper { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    protected ISvgIconCache SvgIconCache { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual GlobalVisualSettings GlobalVisualSettings { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.PointCloudCrossHairManager PointCloudCrossHairManager { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual WELSAVEL.R2S.Core.Client.FeatureFlags.IFeatureFlags Features { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual WELSAVEL.R2S.Core.Client.Properties.ServerSettings ServerSettings { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual ProjectTagDatasetIconCache ProjectTagDatasetIconSource { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual ProjectAssetClassIconCache ProjectAssetClassIconCache { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public virtual WELSAVEL.R2S.Model.Client.Components.Modality.ModalManager ModalManager { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    public WELSAVEL.R2S.Core.Client.Contexts.IPermissionChecker PermissionChecker { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    [Microsoft.AspNetCore.Components.EditorRequired]
    public virtual string Id { get; set; }

    protected Microsoft.AspNetCore.Components.ElementReference ViewerElement { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    [Microsoft.AspNetCore.Components.EditorRequired]
    public virtual Project Project { get; set; }

    private WELSAVEL.R2S.Core.DataTransfer.Ids.TagId? previousSelectedTagId = null;

    /// <summary>
    /// SelectedTagIdChanged is the minimum viable set.
    /// </summary>
    [Microsoft.AspNetCore.Components.Parameter]
    public WELSAVEL.R2S.Core.DataTransfer.Ids.TagId? SelectedTagId { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<WELSAVEL.R2S.Core.DataTransfer.Ids.TagId?> SelectedTagIdChanged { get; set; }

    /// <summary>
    /// May be null. ResetViewParameters uses the first entry as the default point cloud. Filled
    /// only for assets with a survey.
    /// </summary>
    public virtual WELSAVEL.R2S.Core.DataTransfer.Ids.PointCloudId[] AlignedPointCloudIds { get; set; }

    /// <summary>
    /// Can differ from Asset's own id while the asset is loading. ResetViewParameters suspends
    /// rendering then, and SyncHotspots skips while Asset is still null.
    /// </summary>
    [Microsoft.AspNetCore.Components.Parameter]
    [Microsoft.AspNetCore.Components.EditorRequired]
    public virtual int? AssetId { get; set; }

    private WELSAVEL.R2S.Model.Assets.Asset PreviousAsset { get; set; }

    /// <summary>
    /// May be null. SyncHotspots treats a null asset as spherical.
    /// </summary>
    [Microsoft.AspNetCore.Components.Parameter]
    [Microsoft.AspNetCore.Components.EditorRequired]
    public virtual WELSAVEL.R2S.Model.Assets.Asset Asset { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    [Microsoft.AspNetCore.Components.EditorRequired]
    public virtual bool IsUrlUpdatesEnabled { get; set; }

    /// <summary>
    /// Minimap viewers never reset view parameters from the URL and never sync hotspots. The flag
    /// is also passed to the marker drawables.
    /// </summary>
    [Microsoft.AspNetCore.Components.Parameter]
    public virtual bool IsMinimap { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public virtual bool IsPointCloudViewerEnabled { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public double? InitialZoom { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<IHotspot> OnHotspotClick { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<IAssociatedAsset> OnMarkupClick { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<WELSAVEL.R2S.R2SViewer.Core.Drawables.PointerInteractionsEventArgs> OnInteractiveRightClick { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback CloseRightClickMenu { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<ThreeViewer> OnViewChangedComplete { get; set; }

    /// <summary>
    /// Defaults to Empty, so invoking it with no handler bound does nothing.
    /// </summary>
    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<ThreeViewer> OnCurrentAssetChanged { get; set; } = Microsoft.AspNetCore.Components.EventCallback<ThreeViewer>.Empty;

    public virtual ThreeCS.Three Three { get; set; }

    /// <summary>
    /// Receives tag selection and the markup edit check; may be null.
    /// </summary>
    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.ImageViewerBase ActiveViewer { get; private set; } = null;

    /// <summary>
    /// Null until created. SyncHotspots does nothing while it is null.
    /// </summary>
    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.SphericalImageViewer SphericalImageViewer { get; private set; } = null;

    /// <summary>
    /// Its plan details drive the plan-to-NDC conversion for both markers.
    /// </summary>
    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.FlatImageViewer FlatImageViewer { get; private set; } = null;

    /// <summary>
    /// Its clipping state blocks hotspot syncing.
    /// </summary>
    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudViewer PointCloudViewer { get; private set; } = null;

    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.ComponentViewer ComponentViewer { get; private set; }

    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation.PointCloudNavigation PointCloudNavigation { get; private set; }

    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine.ViewerMeasurementEngine ViewerMeasurementEngine { get; protected set; }

    /// <summary>
    /// Used to determine if the Viewer has already been initialised for the project when user switches to this project and prevents unnecessary re-initialisation
    /// </summary>
    public bool IsInitialized { get; private set; } = false;

    public virtual LayerManager LayerManager { get; set; }

    // R2S: Renderer - The main renderer - three.js
    public virtual Renderer Renderer { get; private set; }

    // Used to display statistical information about the performance of the viewer
    public PerformanceStatistics Stats { get; private set; }

    // A way to break down the display details of the viewer
    public virtual ViewportManager ViewportManager { get; }

    public virtual ThreeCS.WindowInfo WindowInfo { get; set; }

    /// <summary>
    /// Markers go to Overlay2DScene in Planimetry and to ImageScene otherwise. Removal must use the
    /// same scene.
    /// </summary>
    public virtual R2SScene Scene { get; private set; }

    /// <summary>
    /// Provides the captured state, the look-at token and the view mode that pick the marker scene.
    /// </summary>
    public virtual WELSAVEL.R2S.R2SViewer.Core.View View { get; private set; }

    internal ThreeCS.Raycaster Raycaster { get; private set; }

    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.IconCache IconCache { get; private set; }

    public virtual WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.TiledImages.TileGeometryCache TileGeometryCache { get; private set; }

    /// <summary>
    /// Used to track when point cloud has been loaded and unloaded the first time, so that we can dispose of the initialisation progress
    /// </summary>
    private bool hadPointCloudLoaded = false;

    /// <summary>
    /// Stores the client coordinate emitted by the most recently fired mouse down event
    /// </summary>
    private WELSAVEL.R2S.Core.DataTransfer.Vector2D pointerDownClient;

    /// <summary>
    /// At most one at a time. Accessed under positionSearchDrawableSemaphore; null means no marker
    /// shown.
    /// </summary>
    private WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.PositionPointDrawable positionSearchPointDrawable = null;

    /// <summary>
    /// At most one at a time. Accessed under tagPositionSearchDrawableSemaphore; null means no
    /// marker shown.
    /// </summary>
    private WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables.PositionPointDrawable tagPositionPointDrawable = null;

    /// <summary>
    /// Last known position. Used to figure out if an Hotspot Sync is needed
    /// </summary>
    private WELSAVEL.R2S.Core.DataTransfer.Vector3D? lastHotspotSyncPosition = null;

    /// <summary>
    /// Last known radius of asset hotspots. Used to figure out if an Hotspot Sync is needed
    /// </summary>
    private double? lastAssetHotspotRadius = null;

    /// <summary>
    /// Last known radius of tag hotspots. Used to figure out if an Hotspot Sync is needed
    /// </summary>
    private double? lastTagHotspotRadius = null;
}
