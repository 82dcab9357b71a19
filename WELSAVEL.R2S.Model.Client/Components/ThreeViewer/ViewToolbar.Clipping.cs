using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public partial class ViewToolbar
    {
        /// <summary>
        /// How the point cloud is clipped when clipping is switched on.
        /// </summary>
        public PointCloudClippingPlaneTypeEnum ClipAreaOption { get; set; } = PointCloudClippingPlaneTypeEnum.useSelection;

        /// <summary>
        /// The box the point cloud is clipped to.
        /// </summary>
        public BoundingBox? ClipAreaBoundingBoxOption { get; set; }

        public bool IsPointCloudClippingPaneDisplayed { get; private set; }

        /// <summary>
        /// Shows the clipping pane, or, when it is shown already, clips the point cloud the given way.
        /// </summary>
        public async Task ShowPointCloudClippingPaneOrSetClippingModeIfAlreadyDisplayed(PointCloudClippingPlaneTypeEnum clippingMode)
        {
            // The mode is stored even on the first call, which only shows the pane.
            ClipAreaOption = clippingMode;

            // The first call only shows the pane and applies no clipping. A later call applies the
            // mode.
            if (!IsPointCloudClippingPaneDisplayed)
            {
                IsPointCloudClippingPaneDisplayed = true;
                StateHasChanged();
                return;
            }

            // With no viewer or no handler, the mode is stored but nothing is clipped.
            // ClipAreaBoundingBoxOption may be null here.
            if (Viewer?.ClippingPlaneHandler is { } clippingPlaneHandler)
            {
                clippingPlaneHandler.UsedClippingPlaneType = clippingMode;
                await clippingPlaneHandler.SetClippingPlanes(ClipAreaBoundingBoxOption);
            }
        }
    }
}
