/*
 * Shows a draggable point gizmo made of per-axis translation line drawables placed at the
 * PointDragEngine's current position, and drives the cursor and line selection from mouse events.
 * DrawControl must run first: it stores the engine that the mouse handlers use and creates any
 * missing lines. When isControlOnPlan is set it builds 2D X and Y lines; otherwise it builds 3D X,
 * Y and Z lines. ControlPositionChange moves the existing lines. Remove and ClearDrawables take
 * the lines out of the scene and null them, so a later DrawControl creates new ones.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging.Drawables;
using Microsoft.AspNetCore.Components;
using ThreeCS;
using ThreeCS.Core;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging
{
    public partial class PointDragControl
    {
        private readonly TranslationLineId xTranslationLineId;
        private readonly TranslationLineId yTranslationLineId;
        private readonly TranslationLineId zTranslationLineId;
        /// <summary>
        /// Axis line drawables stay null until DrawControl creates them, and become null again
        /// after Remove. Every method checks for null before using one, and Z stays null on a plan.
        /// </summary>
        private PointDragTranslationLineDrawable? xTranslationLine;
        private PointDragTranslationLineDrawable? yTranslationLine;
        private PointDragTranslationLineDrawable? zTranslationLine;
        /// <summary>
        /// Holds the engine position in normalized device coordinates. It is recomputed in
        /// DrawControl and ControlPositionChange, but only when the control is on a plan.
        /// </summary>
        private Vector3D? planPosition;
        /// <summary>
        /// Chooses between 2D lines and 3D lines in DrawControl, and chooses the cursor restored in
        /// DragControlMouseLeave.
        /// </summary>
        private bool isControlOnPlan;
        /// <summary>
        /// Set by DrawControl. The mouse handlers dereference it without a null check, so they rely
        /// on DrawControl having run.
        /// </summary>
        private PointDragEngine? pointDragEngine;

        public bool IsDisposed { get; set; }

        public bool IsShown { get; private set; }
        
        public bool IsBeingDragged { get; private set; }
        
        /// <summary>
        /// Snapshot of the engine position taken when a drag starts in DragControlMouseDown.
        /// </summary>
        public Vector3D DragStartCenter { get; private set; }
        
        /// <summary>
        /// Removes each existing line from the viewer's scene and nulls its field. A second call
        /// does nothing, and the next DrawControl builds fresh drawables.
        /// </summary>
        public async Task Remove(ThreeViewer viewer, Scene scene)
        {
            if (xTranslationLine != null)
            {
                await viewer.Scene.Remove(xTranslationLine, scene);
                xTranslationLine = null;
            }
            
            if (yTranslationLine != null)
            {
                await viewer.Scene.Remove(yTranslationLine, scene);
                yTranslationLine = null;
            }

            if (zTranslationLine != null)
            {
                await viewer.Scene.Remove(zTranslationLine, scene);
                zTranslationLine = null;
            }
        }

        /// <summary>
        /// Ends any drag, then restores the default cursor and the unselected state. Being async
        /// void, callers cannot await its completion.
        /// </summary>
        public async void HideControl()
        {
            IsBeingDragged = false;
            await pointDragEngine.Viewer.SetCursor("default");
            await pointDragEngine.TranslationLineSelectionChanged(false);
        }

        public async void DragControlMouseEnter()
        {
            // Hover feedback applies only while no drag is in progress, so an active drag keeps
            // its "grabbing" cursor and selected state.
            if (!IsBeingDragged)
            {
                await pointDragEngine.Viewer.SetCursor("grab");
                await pointDragEngine.TranslationLineSelectionChanged(true);
                
                // Redraws so the highlighted selection becomes visible straight away.
                await Redraw(pointDragEngine.Viewer);
            }
        }

        public async void DragControlMouseLeave()
        {
            if (!IsBeingDragged)
            {
                // On leave the cursor returns to "crosshair" on a plan and to "default" otherwise.
                await pointDragEngine.Viewer.SetCursor(isControlOnPlan ? "crosshair" : "default");
                await pointDragEngine.TranslationLineSelectionChanged(false);
            }
        }

        public async void DragControlMouseDown()
        {
            // Marks the drag as started before recording its origin, so hover events arriving
            // during the awaits below are ignored.
            IsBeingDragged = true;
            DragStartCenter = pointDragEngine.Position!.Value;
            await pointDragEngine.Viewer.SetCursor("grabbing");
            await pointDragEngine.TranslationLineSelectionChanged(true);
        }

        public async void DragControlMouseUp()
        {
            if (IsBeingDragged)
            {
                await Task.CompletedTask;
            }
        }
        
        /// <summary>
        /// Object that enables redrawing of this control.
        /// </summary>
        public async Task Redraw(IViewer viewer)
        {
            // Redraws each existing line in turn, then asks the viewer for a single redraw.
            if (xTranslationLine != null)
            {
                await xTranslationLine.Redraw();
            }
            if (yTranslationLine != null)
            {
                await yTranslationLine.Redraw();
            }
            if (zTranslationLine != null)
            {
                await zTranslationLine.Redraw();
            }
            
            viewer.RequestRedraw();
        }
        
        /// <summary>
        /// Object that removes all drawables from the viewer.
        /// </summary>
        public async Task ClearDrawables(ThreeViewer viewer, Scene scene)
        {
            await Remove(viewer, scene);
        }
        
        /// <summary>
        /// Object that runs all the code necessary to draw the control (translation lines).
        /// </summary>
        public async Task DrawControl(ThreeViewer viewer, PointDragEngine engine)
        {
            // The engine is stored first because the Position reads below and the mouse handlers
            // depend on it.
            pointDragEngine = engine;

            if (isControlOnPlan)
            {
                // The null checks make repeated calls reuse existing drawables instead of creating
                // duplicates. The hex values give red for X, green for Y and blue for Z.
                if (xTranslationLine == null)
                {
                    xTranslationLine =
                        await PointDragTranslationLine2DDrawable.Create(viewer, viewer.Three, viewer.Scene, TranslationLineAxisEnum.X, 0xff0000, engine);
                }
                if (yTranslationLine == null)
                {
                    yTranslationLine =
                        await PointDragTranslationLine2DDrawable.Create(viewer, viewer.Three, viewer.Scene, TranslationLineAxisEnum.Y, 0x00ff00, engine);   
                }

                // On a plan the 3D engine position is also converted to normalized device
                // coordinates on the flat image viewer.
                planPosition = PlanCoordinateHelpers.ConvertPlanXYZToNDC(viewer.FlatImageViewer, pointDragEngine.Position!.Value);
            }
            else
            {
                if (xTranslationLine == null)
                {
                    xTranslationLine =
                        await PointDragTranslationLine3DDrawable.Create(viewer, viewer.Three, viewer.Scene, TranslationLineAxisEnum.X, 0xff0000, engine);  
                }
                if (yTranslationLine == null)
                {
                    yTranslationLine =
                        await PointDragTranslationLine3DDrawable.Create(viewer, viewer.Three, viewer.Scene, TranslationLineAxisEnum.Y, 0x00ff00, engine);  
                }
                if (zTranslationLine == null)
                {
                    zTranslationLine =
                        await PointDragTranslationLine3DDrawable.Create(viewer, viewer.Three, viewer.Scene, TranslationLineAxisEnum.Z, 0x0000ff, engine);
                }
            }
            

            // Each existing line is wired to the shared mouse handlers, placed at the engine
            // position, and then added to the scene the drawable itself names.
            if (xTranslationLine != null)
            {
                xTranslationLine.Clicked += Drawable_Clicked;
                xTranslationLine.Entered += Drawable_Entered;
                xTranslationLine.Exit += Drawable_Exit;
                xTranslationLine.MouseDown += Drawable_MouseDown;
                xTranslationLine.MouseMove += Drawable_MouseMove;
                
                // The second argument puts DragControlHeight on the line's own axis and zero on
                // the others. For example, the Y line gets (0, DragControlHeight, 0).
                await xTranslationLine.SetPosition(pointDragEngine.Position!.Value, new Vector3D(MeasurementDrawableConstants.DragControlHeight,0,0));
                
                await viewer.Scene.Add(xTranslationLine, xTranslationLine.TargetScene);
            }
            if (yTranslationLine != null)
            {
                yTranslationLine.Clicked += Drawable_Clicked;
                yTranslationLine.Entered += Drawable_Entered;
                yTranslationLine.Exit += Drawable_Exit;
                yTranslationLine.MouseDown += Drawable_MouseDown;
                yTranslationLine.MouseMove += Drawable_MouseMove;
                
                await yTranslationLine.SetPosition(pointDragEngine.Position!.Value, new Vector3D(0,MeasurementDrawableConstants.DragControlHeight,0));
                
                await viewer.Scene.Add(yTranslationLine, yTranslationLine.TargetScene);
            }
            if (zTranslationLine != null)
            {
                zTranslationLine.Clicked += Drawable_Clicked;
                zTranslationLine.Entered += Drawable_Entered;
                zTranslationLine.Exit += Drawable_Exit;
                zTranslationLine.MouseDown += Drawable_MouseDown;
                zTranslationLine.MouseMove += Drawable_MouseMove;
                
                await zTranslationLine.SetPosition(pointDragEngine.Position!.Value, new Vector3D(0,0,MeasurementDrawableConstants.DragControlHeight));
                
                await viewer.Scene.Add(zTranslationLine, zTranslationLine.TargetScene);
            }

            await Task.CompletedTask;
        }
        
        /// <summary>
        /// Handler for control position changes.
        /// </summary>
        public async Task ControlPositionChange(ThreeViewer viewer, Vector3D position)
        {
            // The plan coordinates are recomputed from the engine's Position, not from the
            // position argument.
            if (isControlOnPlan)
            {
                planPosition = PlanCoordinateHelpers.ConvertPlanXYZToNDC(viewer.FlatImageViewer,
                    pointDragEngine.Position!.Value);
            }

            // Only lines that already exist are moved. On a plan Z is null, so only X and Y follow
            // the new position, each with the same axis offset that DrawControl uses.
            if (xTranslationLine != null)
            {
                await xTranslationLine.SetPosition(position, new Vector3D(MeasurementDrawableConstants.DragControlHeight,0,0));
            }
            if (yTranslationLine != null)
            {
                await yTranslationLine.SetPosition(position, new Vector3D(0, MeasurementDrawableConstants.DragControlHeight, 0));
            }
            if (zTranslationLine != null)
            {
                await zTranslationLine.SetPosition(position, new Vector3D(0,0,MeasurementDrawableConstants.DragControlHeight));
            }
        }
    }
}
