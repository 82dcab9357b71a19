using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.Blazor.Components.DropDownList;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudClipping;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.R2SViewer.Core;
using PNextThreeLoader;
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using Telerik.Blazor.Components.Notification;

namespace WELSAVEL.R2S.Model.Client.Components.Navigation
{
    /// <summary>
    /// Class ViewTypeToolbar.
    /// </summary>
    public partial class ViewTypeToolbar : ComponentBase, IDisposable
    {
        private bool isAttached;

        /// <summary>   
        /// The view. </summary>
        private View view;

        /// <summary>   
        /// The is view attached. </summary>
        private bool isViewAttached;

        /// <summary>
        /// The <see cref="NavigationManager"/>.
        /// </summary>
        private NavigationManager navigationManager;

        /// <summary>
        /// The <see cref="ViewModeSwitcher"/>.
        /// </summary>
        private IViewModeSwitcher viewModeSwitcher;

        private bool isClipping;

        /// <summary>
        /// The modal manager.
        /// </summary>
        private ModalManager modalManager;

        // Used to avoid multiple clicking leading to crash and client side error
        private DateTime? lastClickedPlanButtonTime;
        private DateTime? lastClicked360ButtonTime;
        private DateTime? lastClickedPointCloudButtonTime;
        private static readonly TimeSpan TwoSeconds = TimeSpan.FromSeconds(2);

        private int? previousClippingEngineHashCode;

        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        /// <value>The view.</value>
        [Parameter]
        public View View
        {
            // IsPlan and ActiveViewMode read through View, so they need this parameter set before
            // they are used.
            get => view;

            set
            {
                view = value;
                // Setting a view moves the ViewModeChanged subscription from the previous view to
                // this one, then redraws.
                this.attachViewLoadEventHandler(true);
                this.StateHasChanged();
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="NavigationManager"/>.
        /// </summary>
        /// <value>
        /// The navigation manager.
        /// </value>
        [Inject]
        public NavigationManager NavigationManager {
            get { return navigationManager; }
            set { navigationManager = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IViewModeSwitcher"/>.
        /// </summary>
        /// <value>
        /// The view mode switcher.
        /// </value>
        [Parameter]
        public IViewModeSwitcher ViewModeSwitcher {
            get { return viewModeSwitcher; }
            set { viewModeSwitcher = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is clipping.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is clipping; otherwise, <c>false</c>.
        /// </value>
        public bool IsClipping {
            get { return isClipping; }
            set { isClipping = value; }
        }

        /// <summary>
        /// Gets or sets the clipping engine.
        /// </summary>
        /// <value>
        /// The clipping engine.
        /// </value>
        [Parameter]
        [EditorRequired]
        public PointCloudClippingEngine ClippingEngine { get; set; }

        /// <summary>
        /// Gets or sets the asset metadata.
        /// </summary>
        /// <value>
        /// The asset metadata.
        /// </value>
        [Parameter]
        [EditorRequired]
        public IList<AssetMetadata> AssetMetadata { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is modal mode enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is modal mode enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsModalModeEnabled => this.View is {};

        /// <summary>
        /// Gets a value indicating whether this instance can navigate from flat to spherical.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can navigate from flat to spherical; otherwise, <c>false</c>.
        /// </value>
        public virtual bool CanNavigateFromFlatToSpherical => IsPointCloudAvailable;

        /// <summary>
        /// Gets a value indicating whether this instance is point cloud available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is point cloud available; otherwise, <c>false</c>.
        /// </value>
        public bool IsPointCloudAvailable => ViewModeSwitcher.CanSwitchToPointCloud();

        /// <summary>
        /// Gets a value indicating whether this instance can switch to plan.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can switch to plan; otherwise, <c>false</c>.
        /// </value>
        public bool CanSwitchToPlan => ViewModeSwitcher.CanSwitchToPlan();

        /// <summary>
        /// Gets a value indicating whether this instance is mode plan top down.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is mode plan top down; otherwise, <c>false</c>.
        /// </value>
        public bool IsPlan => View.ViewMode == ViewMode.PointCloudTopDown;

        /// <summary>
        /// Gets the modal manager associated with the model module.
        /// </summary>
        /// <value>
        /// The <see cref="ModalManager"/> associated with the model module.
        /// </value>
        [Inject]
        public ModalManager ModalManager {
            get { return modalManager; }
            set { modalManager = value; }
        }

        /// <summary>
        /// Gets the active view mode.
        /// </summary>
        public ViewMode? ActiveViewMode => this.View.ViewMode;

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        /// <summary>
        /// Each click records its own time and clears the other two, so only the button clicked
        /// last has a time.
        /// </summary>
        private async Task clickSwitchToPlan()
        {
            // The time is recorded before the switch is awaited, so it is already set while the
            // switch runs.
            lastClickedPlanButtonTime = DateTime.UtcNow;
            lastClicked360ButtonTime = null;
            lastClickedPointCloudButtonTime = null;
            await ViewModeSwitcher.SwitchToPlan();
        }
        /// <summary>
        /// Same as the plan button: only the 360 button keeps a time.
        /// </summary>
        private async Task clickSwitchTo360()
        {
            lastClicked360ButtonTime = DateTime.UtcNow;
            lastClickedPlanButtonTime = null;
            lastClickedPointCloudButtonTime = null;
            await ViewModeSwitcher.SwitchToSpherical();
        }
        /// <summary>
        /// Same as the plan button: only the point cloud button keeps a time.
        /// </summary>
        private async Task clickSwitchToPointCloud()
        {
            lastClickedPointCloudButtonTime = DateTime.UtcNow;
            lastClicked360ButtonTime = null;
            lastClickedPlanButtonTime = null;
            await ViewModeSwitcher.SwitchToPointCloud();
        }
    }
}
