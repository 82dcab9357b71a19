/*
 * Draws a line markup as a scene object: a line from the head point to the tail point, plus
 * optional filled arrowheads, and passes pointer events to the viewer. The constructor is private,
 * so instances come from Create, which awaits the inherited CreateMarkup before returning.
 * CreateMarkupObject adds each part to the container it is given and tags it with an identifier
 * built from the markup id, the Markup layer, the class name and a subtype: 1 for the line, 2 and
 * 3 for the arrows.
 */
using System;
using System.Threading.Tasks;
using Telerik.Blazor.Components;
using ThreeCS;
using WELSAVEL.R2S.R2SViewer.Core;

using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS;
using Line = ThreeCS.Line;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables
{
    internal class MarkupLineDrawable : MarkupDrawableBase<MarkupLine>, IPointerInteractive
    {
        private MarkupLineDrawable(ViewerMarkupEngine markupEngine, MarkupLine markupLine) : base(markupEngine, markupLine)
        {
        }

        private ThreeViewer viewer => MarkupEngine.Viewer;

        /// <summary>
        /// Reading Value throws InvalidOperationException when MarkupLineId is null, so
        /// SetIdentifier fails for a markup that has no id.
        /// </summary>
        public IId Id => Markup.MarkupLineId!.Value;

        public Layer Layer => Layer.Markup;

        public Task OnClicked(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnMarkupClick();

        public Task OnEnter(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnMouseEnter(eventArgs);

        public Task OnExit(IViewer viewer, PointerInteractionEventArgs eventArgs) => OnMouseExit(eventArgs);

        public Task OnMouseDown(System.Numerics.Vector2 mouseDownNdcPosition, System.Drawing.RectangleF clientRect, PointerInteractionEventArgs eventArgs) => OnMouseDown(eventArgs);

        // A line markup is not dragged.
        public Task OnMouseMove(System.Numerics.Vector2 deltaMouseNdcPosition, PointerInteractionEventArgs eventArgs) => Task.CompletedTask;

        private async Task<Mesh> CreateArrowMesh(Vector2D origin, Vector2D to)
        {
            var arrowPoints = GenerateArrowPoints(origin, to);
            // A nonzero colour gets 0xFF000000 added, which fills the top byte of a 24-bit value
            // (0x00FF00 becomes 0xFF00FF00); a zero colour stays 0. A missing ZIndex becomes 0.
            return await CreateFillMesh(true, Markup.Colour != 0 ? (uint)Markup.Colour + 0xFF000000 : 0, arrowPoints, Markup.ZIndex ?? 0);
        }

        public static System.Collections.Generic.List<Vector2D> GenerateArrowPoints(Vector2D A, Vector2D B)
        {
            // The direction vector from A to B is normalised so the arrow size does not depend on
            // the line length.
            var dx = B.X - A.X;
            var dy = B.Y - A.Y;
            var len = Math.Sqrt(dx * dx + dy * dy);
            // When the two points coincide, no direction exists and dividing by zero would give
            // NaN, so only the tip B is returned.
            if (len == 0)
                return new System.Collections.Generic.List<Vector2D>() { B };
            dx /= len;
            dy /= len;
            // Example with A=(0,0) and B=(1,0): the base centre is (0.99,0), C1=(0.99,0.03) and
            // C2=(0.99,-0.03). The arrow is 0.01 long and 0.06 wide at its base, with its tip at
            // B.
            var bx = B.X - dx * 0.01;
            var by = B.Y - dy * 0.01;
            var C1 = new Vector2D(bx - dy * 0.03, by + dx * 0.03);
            var C2 = new Vector2D(bx + dy * 0.03, by - dx * 0.03);
            var C3 = new Vector2D(bx, by);
            return new System.Collections.Generic.List<Vector2D>() { C1, C3, C2, B };
        }
        
        protected override async Task<Object3D> CreateMarkupObject(Object3D markupObject)
        {
            // The head coordinates become A and the tail coordinates become B, for both the line
            // and the arrows.
            var A = new Vector2D(Markup.HeadXOrPan, Markup.HeadYOrTilt);
            var B = new Vector2D(Markup.TailXOrPan, Markup.TailYOrTilt);
            var points = new System.Collections.Generic.List<Vector2D>() { A, B };
            var threeObject = await CreateLine(points, Markup.Colour, Markup.LineWidth, Markup.ZIndex);

            // Every part is put on layer 24.
            threeObject.Layers.Set(24);
            await SetIdentifier(threeObject, 1);
            await markupObject.Add(threeObject);

            if (Markup.IsHeadArrowVisible)
            {
                // The arrow tip is placed at the second argument, so this arrow points at B.
                var headArrow = await CreateArrowMesh(A, B);
                if (headArrow != null)
                {
                    headArrow.Layers.Set(24);
                    await SetIdentifier(headArrow, 2);
                    await markupObject.Add(headArrow);
                }
            }

            if (Markup.IsTailArrowVisible)
            {
                // The arguments are swapped here, so the tip lies at A.
                var tailArrow = await CreateArrowMesh(B, A);
                if (tailArrow != null)
                {
                    tailArrow.Layers.Set(24);
                    await SetIdentifier(tailArrow, 3);
                    await markupObject.Add(tailArrow);
                }
            }

            return markupObject;
        }
        
        /// <inheritdoc />
        public async Task OnMarkupClick()
        {
            await viewer.NotifyMarkupClick(Markup);
        }
        
        public async Task OnMouseEnter(PointerInteractionEventArgs eventArgs)
        {
            await viewer.OnMarkupMouseEnter(eventArgs);
        }

        public async Task OnMouseExit(PointerInteractionEventArgs eventArgs)
        {
            await viewer.OnMarkupMouseExit(eventArgs);
        }

        public async Task OnMouseDown(PointerInteractionEventArgs eventArgs)
        {
            // Pressing the pointer on a line markup does nothing.
            await Task.CompletedTask;
        }

        public async Task OnMouseUp(PointerInteractionEventArgs eventArgs)
        {
            await Task.CompletedTask;
        }

        private async Task SetIdentifier(IThreeReference reference, int? subType)
        {
            var identifier = new PointerInteractiveIdentifier(Id, Layer, nameof(MarkupLineDrawable), subType);
            // The identifier is stored on the scene object under the
            // "pointerInteractiveIdentifier" key.
            await Three.SetAsync(reference, "pointerInteractiveIdentifier", identifier);
        }

        internal static async Task<MarkupLineDrawable> Create(ViewerMarkupEngine markupEngine, MarkupLine markupLine)
        {
            var markupLineDrawable = new MarkupLineDrawable(markupEngine, markupLine);
            await markupLineDrawable.CreateMarkup();
            return markupLineDrawable;
        }
    }
}
