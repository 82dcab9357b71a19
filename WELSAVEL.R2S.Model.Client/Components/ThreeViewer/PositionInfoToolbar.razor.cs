/*
 * Supplies the toolbar with a position to show, chosen from the viewer's current state. When a
 * point cloud is loaded, the position comes from the selected measurement; otherwise, when the
 * plan viewer parts exist, it is the mouse-over position on the flat image. Initialization waits
 * until the viewer and its parts exist, then subscribes to their measurement, view-mode and
 * mouse-over events.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.R2SViewer.Core;
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class PositionInfoToolbar : ComponentBase, IDisposable
    {
        [Parameter]
        public ThreeViewer Viewer { get; set; }

        public bool IsPointCloud => Viewer?.PointCloudViewer?.IsPointCloudLoaded == true;
        public bool IsPlan => Viewer != null && Viewer.FlatImageViewer != null && Viewer.ViewerMeasurementEngine != null && Viewer.View != null;

        public Vector3D? Position
        {
            get
            {
                // The point-cloud case wins: if a cloud is loaded but the selected measurement is
                // not positionable, the result is null and the plan position is not tried.
                if (IsPointCloud && Viewer != null && Viewer.ViewerMeasurementEngine != null)
                {
                    if (Viewer.ViewerMeasurementEngine.SelectedMeasurement is IPositionableMeasurement measurement)
                    {
                        return measurement.Position;
                    }
                }
                else if (IsPlan && Viewer != null && Viewer.View != null && Viewer.FlatImageViewer != null)
                {
                    return Viewer.FlatImageViewer.MouseOverPosition;
                }
                return null;
            }
        }

        /// <summary>
        /// Reads Position again, so each call repeats the point-cloud and plan checks.
        /// </summary>
        public bool HasPosition => Position != null;

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        /// <summary>
        /// Check if program is already attached to viewer events
        /// </summary>
        private bool isAttached = false;

        /// <summary>
        /// Viewer to use to get position
        /// </summary>
        private ThreeViewer viewer;

        /// <summary>
        /// Localization ressources
        /// </summary>
        private IStringLocalizer<ModelClientStrings> localizer;

        /// <summary>
        /// Waits until the viewer is ready and attaches to its events
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The flag is set before subscribing, so the three handlers are added only once for
            // this instance.
            if (!isAttached)
            {
                // Polls every 100 ms and leaves the loop only once all four references are
                // non-null; the event subscriptions below depend on each of them.
                while (Viewer == null || Viewer.ViewerMeasurementEngine == null || Viewer.View == null || Viewer.FlatImageViewer == null)
                {
                    await Task.Delay(100);
                }
                isAttached = true;
                Viewer.ViewerMeasurementEngine.MeasurementChanged += PointCloudViewer_SelectedPointPositionChanged;
                Viewer.View.ViewModeChanged += Viewer_ViewModeChanged;
                Viewer.FlatImageViewer.OnMouseOverPositionChanged += FlatImageViewer_OnMouseOverPositionChanged;
            }
        }
    }
}
