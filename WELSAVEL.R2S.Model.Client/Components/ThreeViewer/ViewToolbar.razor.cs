using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.Drawer;
using Telerik.SvgIcons;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Annotations;
using WELSAVEL.R2S.Model.Client.Areas.Measurements;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.Navigation;
using WELSAVEL.R2S.Model.Client.Components.Panels;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Task = System.Threading.Tasks.Task;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class ViewToolbar : ComponentBase, IDisposable
    {
        /// <summary>
        /// The mouse delta.
        /// </summary>
        private const double MouseDelta = 25.0 / 8;
        
        /// <summary>
        /// Prevents immediate double click.
        /// <c>This flag is only used for click handling of toggle buttons, not close panel buttons.</c>
        /// </summary>
        private bool preventDoubleClick;
        
        private PanelManager panelManager;

        /// <summary>
        /// The modal manager.
        /// </summary>
        private ModalManager modalManager;

        /// <summary>
        /// The active project tab.
        /// </summary>
        private ProjectActiveTab projectActiveTab;

        /// <summary>
        /// The tag cache manager.
        /// </summary>
        private TagCacheManager tagCacheManager;

        /// <summary>
        /// The <see cref="SecurityContext"/>.
        /// </summary>
        private SecurityContext security;

        /// <summary>
        /// The <see cref="Features"/>.
        /// </summary>
        private IFeatureFlags features;

        /// <summary>
        /// The <see cref="ThreeViewer"/>.
        /// </summary>
        private ThreeViewer viewer;

        /// <summary>
        /// The <see cref="PointCloudViewerSettingsPanel"/>.
        /// </summary>
        private PointCloudViewerSettingsPanel pointCloudViewerSettingsPanel;

        /// <summary>
        /// The <see cref="MeasurementSidePane"/>.
        /// </summary>
        private MeasurementSidePane measurementSidePane;

        /// <summary>
        /// The <see cref="PointCloudExportDialogPanel"/>.
        /// </summary>
        private PointCloudExportDialogPanel pointCloudExportDialogPanel;

        /// <summary>
        /// The <see cref="HotspotRangeViewerSettingsPanel"/>.
        /// </summary>
        private HotspotRangeViewerSettingsPanel hotspotRangeViewerSettingsPanel;

        private int? previousTagSignPaneHashCode;

        /// <summary>
        /// The <see cref="TagSidePane"/>.
        /// </summary>
        private TagSidePane tagSidePane;
        
        private AnnotationsSidePane annotationsSidePane;

        /// <summary>
        /// Gets or sets the <see cref="PanelManager" />.
        /// </summary>
        /// <value>
        /// The panel manager.
        /// </value>
        public PanelManager PanelManager
        {
            get => this.panelManager;

            // The value must not be null, since Panels is read without a check. The toolbar
            // re-renders only when the new manager already holds panels.
            set
            {
                this.panelManager = value;
                if (value.Panels is { Count: > 0 })
                {
                    this.StateHasChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the active project tab.
        /// </summary>
        /// <value>
        /// The active project tab.
        /// </value>
        [Parameter]
        [EditorRequired]
        public ProjectActiveTab ProjectActiveTab
        {
            get => this.projectActiveTab;
            set => this.projectActiveTab = value;
        }

        /// <summary>
        /// Gets or sets the ModalManager.
        /// </summary>
        /// <value>
        /// The modal manager.
        /// </value>
        [Inject]
        public ModalManager ModalManager
        {
            get => this.modalManager;
            set => this.modalManager = value;
        }

        /// <summary>
        /// Gets or sets the tag cache manager.
        /// </summary>
        /// <value>
        /// The tag cache manager.
        /// </value>
        [Inject]
        public TagCacheManager TagCacheManager
        {
            get => this.tagCacheManager;
            set => this.tagCacheManager = value;
        }

        /// <summary>
        /// Gets or sets the <see cref="SecurityContext"/>.
        /// </summary>
        /// <value>
        /// The security context.
        /// </value>
        [Inject]
        public SecurityContext Security
        {
            get => this.security;
            set => this.security = value;
        }

        /// <summary>
        /// Gets or sets the feature flags.
        /// </summary>
        /// <value>
        /// The feature flags.
        /// </value>
        [Inject]
        public virtual IFeatureFlags Features
        {
            get => this.features;
            set => this.features = value;
        }

        /// <summary>
        /// Gets or sets the viewer. 
        /// </summary>
        /// <value>The three viewer.</value>
        [Parameter]
        public ThreeViewer Viewer
        {
            get
            {
                return this.viewer;
            }

            // Each assignment requests a re-render so the toolbar tools follow the new viewer and
            // its asset.
            set
            {
                this.viewer = value;
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Setting any pane parameter re-renders the toolbar so its highlight classes follow the
        /// new pane.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public PointCloudViewerSettingsPanel PointCloudViewerSettingsPanel
        {
            get => this.pointCloudViewerSettingsPanel;
            set
            {
                this.pointCloudViewerSettingsPanel = value;
                this.StateHasChanged();
            }
        }

        [Parameter]
        [EditorRequired]
        public MeasurementSidePane MeasurementSidePane
        {
            get => this.measurementSidePane;
            set
            {
                this.measurementSidePane = value;
                this.StateHasChanged();
            }
        }

        [Parameter]
        [EditorRequired]
        public PointCloudExportDialogPanel PointCloudExportDialogPanel
        {
            get => this.pointCloudExportDialogPanel;
            set
            {
                this.pointCloudExportDialogPanel = value;
                this.StateHasChanged();
            }
        }

        [Parameter]
        [EditorRequired]
        public HotspotRangeViewerSettingsPanel HotspotRangeViewerSettingsPanel
        {
            get => this.hotspotRangeViewerSettingsPanel;
            set
            {
                this.hotspotRangeViewerSettingsPanel = value;
                this.StateHasChanged();
            }
        }

        [Parameter]
        [EditorRequired]
        public TagSidePane TagSidePane { 
            get => this.tagSidePane;
            set
            {
                this.tagSidePane = value;
                this.StateHasChanged();
            }
        }

        [Parameter]
        [EditorRequired]
        public AnnotationsSidePane AnnotationsSidePane
        {
            get
            {
                return this.annotationsSidePane;
            }

            set
            {
                this.annotationsSidePane = value;

                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Tolerates a null Asset, unlike ViewLevelIcon and ViewLevelTooltip, which require both
        /// viewer and Asset to be set.
        /// </summary>
        public bool IsImageAsset => viewer.Asset?.IsImage == true;

        /// <summary>
        /// Gets the icon for the current view level.
        /// </summary>
        public string ViewLevelIcon
        {
            get
            {
                // An image asset wins over every view mode.
                if (viewer.Asset.IsImage)
                    return "photo";
                else if (viewer.ActiveViewMode == ViewMode.PointCloudTopDown)
                    return "plan";
                else
                {
                    return "spherical";
                }
            }
        }

        public string ViewLevelTooltip
        {
            get
            {
                if (viewer.Asset.IsImage)
                    return Loc["Viewer.ViewModeAssetSubAssetToolbar.ImageAsset"] + ": " + viewer.Asset.FileName;
                else if (viewer.ActiveViewMode == ViewMode.PointCloudTopDown)
                    return Loc["Viewer.ViewModeAssetSubAssetToolbar.PointCloudLevel"];
                else
                {
                    // Either a spherical asset or the 360 point cloud mode counts as the 360
                    // level. Everything else falls to the flat level.
                    if (viewer.IsSphericalAsset || viewer.ActiveViewMode == ViewMode.PointCloud360)
                        return Loc["Viewer.ViewModeAssetSubAssetToolbar.360AssetLevel"];
                    else
                        return Loc["Viewer.ViewModeAssetSubAssetToolbar.FlatAssetLevel"];
                }
            }
        }

        /// <summary>
        /// The property pattern also rules out a null viewer. True only in point cloud view mode,
        /// not viewing top-down, and in vector-selection plan mode.
        /// </summary>
        public bool CanSelectPoint =>
            viewer is
            {
                IsPointCloudViewMode: true,
                IsViewingTopDown: false
            } && viewer.ActiveViewMode == ViewMode.PlanViewForVectorSelection;

        /// <summary>
        /// Excludes vector-selection plan mode, so this and CanSelectPoint are never both true.
        /// </summary>
        public bool IsPointCloudViewMode => viewer.IsPointCloudViewMode && viewer.ActiveViewMode != ViewMode.PlanViewForVectorSelection;

        /// <summary>
        /// Requires the feature flag, a non-spherical asset that has a point cloud or is an image,
        /// and meshes in the viewer.
        /// </summary>
        public bool IsExportFeatureEnabled => features.IsAbcExportEnabled && !viewer.IsSphericalAsset && (viewer.Asset.HasPointCloud || viewer.Asset.IsImage) && viewer.HasMeshes;

        public string ToggleMeasurementDialogPanelTooltipText { get; }

        /// <summary>
        /// Gets the hotspot range viewer settings panel class.
        /// </summary>
        /// <value>
        /// The hotspot range viewer settings panel class.
        /// </value>
        public string HotspotRangeViewerSettingsPanelClass => IsPointCloudViewMode ? "asset-in-pcv-view" : "";

        /// <summary>
        /// Gets the viewer settings panel highlight class.
        /// </summary>
        /// <value>
        /// The viewer settings panel highlight class.
        /// </value>
        public string ViewerSettingsPanelHighlightClass => IsPaneOpen(pointCloudViewerSettingsPanel) ? "j-panel-highlight" : "";

        /// <summary>
        /// Gets the measurement dialog panel highlight class.
        /// </summary>
        /// <value>
        /// The measurement dialog panel highlight class.
        /// </value>
        public string MeasurementDialogPanelHighlightClass => measurementSidePane?.IsOpen == true ? "j-panel-highlight" : "";

        /// <summary>
        /// Gets the point cloud export highlight class.
        /// </summary>
        /// <value>
        /// The point cloud export highlight class.
        /// </value>
        public string PointCloudExportHighlightClass => IsPaneOpen(pointCloudExportDialogPanel) ? "j-panel-highlight" : "";

        public string MarkupHighlightClass => annotationsSidePane?.IsOpen == true ? "j-panel-highlight" : "";

        /// <summary>
        /// A missing pane counts as closed.
        /// </summary>
        private static bool IsPaneOpen(IPanel? pane) => pane?.IsOpen == true;

        public string AddTagHighlightClass => tagSidePane?.IsOpen == true ? "j-panel-highlight" : "";

        /// <summary>
        /// Tags cannot be added in top-down view or on image assets, whatever the tab permits.
        /// </summary>
        public bool CanAddTag => projectActiveTab.CanAddTags() && (!viewer.IsViewingTopDown) && !viewer.Asset.IsImage;

        public bool CanViewMarkups => projectActiveTab.IsReadOnlyOrResponsibleForCurrentActiveTab();

        /// <summary>
        /// Spherical assets never offer measurements, whatever the tab permits.
        /// </summary>
        public bool CanAddMeasurement => !viewer.IsSphericalAsset && projectActiveTab.IsResponsibleForCurrentActiveTab();

        public bool CanToggleSubAssetIndex => !viewer.IsSphericalAsset && !viewer.Asset.IsImage;

        /// <summary>
        /// Same condition as IsPointCloudViewMode.
        /// </summary>
        public bool CanOpenSettings => viewer.IsPointCloudViewMode && viewer.ActiveViewMode != ViewMode.PlanViewForVectorSelection;

        /// <summary>
        /// Gets the localizer.
        /// </summary>
        /// <value>
        /// The localizer.
        /// </value>
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        public void Dispose()
        {
            try
            {
                // Detaching keeps AssetChanged from calling back into a disposed toolbar.
                // InvalidOperationException and FileNotFoundException are swallowed so Dispose
                // does not throw them.
                attachViewLoadEventHandler(false);
            }
            catch (InvalidOperationException)
            {
            }
            catch (FileNotFoundException)
            {
                // Suppress exceptions in that specific order:
                // System.Private.CoreLib: Exception while executing
                // System.IO.FileNotFoundException:Could not load file or assembly
                // 'R2S.Three, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null'. The system cannot find the file specified.
            }
        }
        /// <summary>
        /// Opens the annotation panel.
        /// </summary>
        private async Task OpenAnnotationsPanel()
        {
            try
            {
                // An open pane is closed and then reopened, so this never toggles it shut.
                if (AnnotationsSidePane?.IsOpen ?? false)
                    AnnotationsSidePane.Panel?.Close();

                // reopen it
                this.AnnotationsSidePane.Open();
                StateHasChanged();
            }
            finally
            {
                // Debounce for 200 ms
                await Task.Delay(200);
                preventDoubleClick = false;
            }
        }

        /// <summary>
        /// Opens the tag panel.
        /// </summary>
        private async Task OpenTagPanel()
        {
            // A second click within 200 ms of the first is ignored.
            if (preventDoubleClick)
                return;

            // Set before any await so a click arriving while the pane opens, or during the delay,
            // sees it.
            preventDoubleClick = true;

            try
            {
                TagSidePane.OpenInCreateMode();
                StateHasChanged();
            }
            finally
            {
                // Debounce for 200 ms
                await Task.Delay(200);
                // Cleared in finally so the flag resets even when opening the pane throws.
                // Otherwise the button would stay blocked.
                preventDoubleClick = false;
            }
        }

        /// <summary>
        /// Toggles the measurements side pane visibility.
        /// </summary>
        private async Task ToggleMeasurementsSidePaneAsync()
        {
            // Same 200 ms guard as OpenTagPanel. Both share the flag, so a click on either button
            // also blocks the other for that time.
            if (preventDoubleClick)
                return;

            preventDoubleClick = true;

            try
            {
                await this.MeasurementSidePane.ToggleVisibility();
            }
            finally
            {
                // Debounce for 200 ms
                await Task.Delay(200);
                preventDoubleClick = false;
            }
        }


        /// <summary>
        /// Toggles the subasset index availability.
        /// </summary>
        private async Task ToggleSubAssetIndexAsync()
        {
            await this.Viewer.ToggleSubAssetIndex();
            // Re-renders once the toggle completes so the toolbar shows the new index state.
            StateHasChanged();
        }

        /// <summary>
        /// Closes the annotations panel when the virtual reality state changes.
        /// </summary>
        /// <param name="isInVirtualReality">Indicates whether the viewer is in virtual reality.</param>
        private async void BeforeVirtualRealityStateChanged(bool isInVirtualReality)
        {
            // The pane closes on any change of the virtual reality state, entering or leaving.
            // Edit or create mode is left before the panel itself closes.
            if (this.AnnotationsSidePane != null && (this.AnnotationsSidePane.IsOpen))
            {
                if (this.AnnotationsSidePane.EditPanel != null)
                    await this.AnnotationsSidePane.CloseEditOrCreateMode(false);

                // Panel is assumed to be set whenever the pane is open.
                this.AnnotationsSidePane.Panel.Close();
            }

            // Re-renders even when no pane was open.
            StateHasChanged();
        }

        
    }
}
