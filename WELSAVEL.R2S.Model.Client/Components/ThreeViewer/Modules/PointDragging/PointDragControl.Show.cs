/*
 * Shows and hides the three arrows for dragging a point, either on the plan's 2D overlay or in the
 * 3D image scene. ShowControl draws them and only then marks the control shown. HideControl
 * removes them and releases the drag when an engine is set. Pointer events from the arrows are
 * passed on to the enter, leave, mouse down and move handlers.
 */
using System;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging
{
    public partial class PointDragControl
    {
        public PointDragControl(bool isControlOnPlan)
        {
            this.isControlOnPlan = isControlOnPlan;
            // Each line id is the integer value of its axis, so an id maps back to the axis.
            xTranslationLineId = new TranslationLineId((int)TranslationLineAxisEnum.X);
            yTranslationLineId = new TranslationLineId((int)TranslationLineAxisEnum.Y);
            zTranslationLineId = new TranslationLineId((int)TranslationLineAxisEnum.Z);
        }

        public async Task ShowControl(ThreeViewer viewer, PointDragEngine engine)
        {
            await DrawControl(viewer, engine);
            // IsShown is set after drawing finishes, so it is false while the arrows are still
            // being created.
            IsShown = true;
        }

        public Task UpdateControlPosition(Vector3D position, ThreeViewer viewer) => ControlPositionChange(viewer, position);

        /// <summary>
        /// Removes the arrows (from the plan's overlay or the 3D scene when no scene is given) and releases the drag.
        /// </summary>
        public async Task HideControl(ThreeViewer viewer, Scene scene)
        {
            // Without a given scene, the arrows are removed from the overlay on a plan and from
            // the image scene otherwise.
            await Remove(viewer, scene ?? (isControlOnPlan ? viewer.Scene.Overlay2DScene : viewer.Scene.ImageScene));
            IsShown = false;
            // The parameterless overload is called only once a drag engine has been set.
            if (pointDragEngine != null)
            {
                HideControl();
            }
        }

        /// <summary>
        /// A click on an arrow calls the same parameterless HideControl.
        /// </summary>
        private void Drawable_Clicked(object sender, EventArgs e) => HideControl();

        private void Drawable_Entered(object sender, EventArgs e) => DragControlMouseEnter();

        private void Drawable_Exit(object sender, EventArgs e) => DragControlMouseLeave();

        private void Drawable_MouseDown(object sender, EventArgs e) => DragControlMouseDown();

        private async void Drawable_MouseMove(object sender, EventArgs e)
        {
            // Moves before an engine is set are ignored.
            if (pointDragEngine != null)
            {
                await pointDragEngine.OnMouseMoveBase();
            }
        }
    }
}
