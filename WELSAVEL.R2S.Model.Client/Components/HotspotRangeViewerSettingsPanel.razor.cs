using System;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Model.Client.Components.Panels;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class HotspotRangeViewerSettingsPanel : ComponentBase, IDisposable, IPanel
    {
        private bool isHotspotRangeViewerSettingsPanelVisible;
        private bool forceRender;

        /// <summary>
        /// Event to fire when panel is closed
        /// </summary>
        public event EventHandler<bool> HotspotRangeViewerSettingsPanelVisibleChanged;

        /// <summary>
        /// Current DataFlow Project
        /// </summary>
        [EditorRequired]
        [Parameter]
        public Project CurrentProject { get; set; }

        /// <summary>
        /// Project Visual Settings
        /// </summary>
        [EditorRequired]
        [Parameter]
        public ProjectVisualSettings VisualSettings { get; set; }

        /// <summary>
        /// 3D Scene
        /// </summary>
        [EditorRequired]
        [Parameter]
        public View View { get; set; }

        /// <summary>
        /// Application global visual settings.
        /// </summary>
        [Inject]
        public GlobalVisualSettings GlobalVisualSettings { get; set; }

        /// <summary>
        /// Features settings.
        /// </summary>
        [Inject]
        public FeaturesSettings FeaturesSettings { get; set; }

        /// <summary>
        /// Panel
        /// </summary>
        public Panel Panel { get; set; }

        /// <summary>
        /// Sets if panel has to be visible or hidden.
        /// </summary>
        public bool IsHotspotRangeViewerSettingsPanelVisible { get; set; }

        /// <summary>
        /// Sets if radius sliders are locked.
        /// </summary>
        public bool IsRadiusSlidersLocked { get; set; } = true;

        /// <summary>
        /// Icon markup for the lock button. It starts as a closed padlock because
        /// IsRadiusSlidersLocked defaults to true.
        /// </summary>
        internal string LockIcon => IsRadiusSlidersLocked ? "<i class='fa fa-lock'></i>" : "<i class='fa fa-unlock'></i>";

        /// <summary>
        /// Gets whether assets hotspot 360 settings are enabled or not.
        /// </summary>
        public bool IsAssetHotspot360SettingsEnabled => FeaturesSettings.IsHotspot360RangeViewerModeEnabled == true && View.ViewMode == ViewMode.Spherical;

        /// <summary>
        /// IStringLocalizer instance for resource strings translation.
        /// </summary>
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    }
}
