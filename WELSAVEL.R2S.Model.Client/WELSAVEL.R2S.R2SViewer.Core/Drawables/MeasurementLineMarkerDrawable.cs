/*
 * Draws one endpoint of a measurement line as a coloured sphere mesh in a Three scene. Projection
 * lines whose points are not yet complete also get a numbered text sprite. UpdateAsync drives each
 * redraw: it takes any existing objects out of the target scene, rebuilds them through DrawSphere,
 * places them at DisplayPosition, adds them back and, for projection or 2D markers, scales them to
 * the viewer zoom. FollowIVewAsync compares the view against the zoom and position cached by
 * SetScale and skips rescaling when neither has changed. Subclasses supply the target scene and
 * the sphere radius.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables
{
    internal abstract partial class MeasurementLineMarkerDrawable : IDrawable, IUpdateable
    {
        private readonly MeasurementLine measurementLine;
        private readonly Layer layer;
        private readonly int markerNumber;
        private double opacity;
        private double colour;
        private Mesh? markupLineMarker;
        /// <summary>
        /// Both stay null until SetScale first runs, so the first FollowIVewAsync call cannot match
        /// the cached zoom and goes on to rescale.
        /// </summary>
        private double? lastZoom;
        private Vector3D? lastPosition;

        #region Declare Drawables

        private Object3D? markerNumberDrawable;

        #endregion

        private bool isFaded;

        public abstract Scene TargetScene { get; }

        protected abstract float GetRadius(bool isProjection);

        private bool isProjection => this.measurementLine.IsProjection;

        #region Three Variables

        protected ThreeViewer Viewer { get; private set; }

        public Vector3D Position { get; set; }

        public Vector3D DisplayPosition { get; private set; }

        public Vector2D PanAndTilt { get; set; }

        public Three Three { get; }

        public R2SScene Scene { get; }

        /// <summary>
        /// Faded markers get near-opaque white label text; otherwise the text is fully opaque
        /// black.
        /// </summary>
        private string textColour =>
            this.isFaded
            ? "rgba(255,255,255,0.8)"
            : "rgba(0, 0, 0, 1.0)";

        #endregion

        protected async Task DrawSphere()
        {
            // Only the old geometry and material are disposed here. Taking the old mesh out of the
            // scene is left to UpdateAsync, which does it before calling this method.
            if (this.markupLineMarker is not null)
            {
                await this.markupLineMarker.Geometry!.DisposeAsync();
                await this.markupLineMarker.Material!.DisposeAsync();
            }

            var meshMaterial =
                await MeshBasicMaterial.CreateAsync(this.Three, this.colour, opacity: this.opacity, transparent: true);

            // The sphere uses 24 width and 12 height segments, and the subclass chooses its radius
            // according to whether the line is a projection.
            var sphereGeometry = await SphereGeometry.CreateAsync(this.Three, GetRadius(isProjection), 24, 12);

            this.markupLineMarker = await Mesh.CreateAsync(this.Three, sphereGeometry, meshMaterial);

            #region Add PointerInteractiveIdentifier

            // This identifier carries the marker number, so a pointer hit on the sphere can be
            // traced to this exact marker. The label's identifier below leaves the number out.
            var identifier = new PointerInteractiveIdentifier(this.measurementLine.Id, this.layer,
                nameof(MeasurementLine), this.markerNumber);

            await this.Three.SetAsync(this.markupLineMarker.Reference, "pointerInteractiveIdentifier", identifier);

            #endregion

            this.markupLineMarker.Layers.Set((int)this.layer);

            // The sphere uses render order 10 and the label 20, so the label is drawn after the
            // sphere.
            await this.markupLineMarker.RenderOrder(10);

            // Only projection lines that are still collecting points get a label. AddToThreeScene
            // checks completeness again before adding it.
            if (isProjection && !this.measurementLine.MeasurementPointsComplete)
            {
                await this.DrawMarkerLabel();
            }
        }

        private async Task DrawMarkerLabel(double scale = 0.2)
        {
            this.markerNumberDrawable = await Object3D.CreateAsync(this.Three);

            // The label is formatted with the invariant culture, so it does not change with the
            // user's locale.
            var num =
                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    ModelClientStrings.MeasurementMarkerLabelFormat, this.markerNumber);

            var numberSprite = await TextTexture.CreateAsync(this.Three, num, textColour: this.textColour);

            var numberMaterial = await SpriteMaterial.CreateAsync(this.Three, texture: numberSprite);

            var sprite = await Sprite.CreateAsync(this.Three, numberMaterial);

            // This 0.2 applies to the sprite itself. SetScale later scales the parent Object3D, so
            // the two factors multiply; for example, a zoom scale of 3 gives an effective 0.6.
            await sprite.SetScale(scale, scale, scale);

            var spritePointerInteractiveIdentifier =
                new PointerInteractiveIdentifier(this.measurementLine.Id, this.layer, nameof(MeasurementLine));

            await this.Three.SetAsync(sprite.Reference, "pointerInteractiveIdentifier",
                spritePointerInteractiveIdentifier);

            sprite.Layers.Set((int)this.layer);

            await sprite.RenderOrder(20);

            await this.markerNumberDrawable.Add(sprite);
        }

        public async Task AddToThreeScene(Scene scene)
        {
            await scene.Add(this.markupLineMarker);

            if (!this.measurementLine.MeasurementPointsComplete && this.markerNumberDrawable is not null)
            {
                await scene.Add(this.markerNumberDrawable);
            }
        }

        public async Task UpdateAsync()
        {
            // DrawSphere replaces both references. Removing the objects first stops the old ones
            // from being left behind in the scene.
            if (this.markupLineMarker is not null || this.markerNumberDrawable is not null)
            {
                await this.RemoveFromThreeScene(this.TargetScene);
            }

            await this.DrawSphere();

            this.markupLineMarker.SetPosition(DisplayPosition);

            if (this.markerNumberDrawable is not null)
            {
                this.markerNumberDrawable.SetPosition(DisplayPosition);
            }

            await AddToThreeScene(this.TargetScene);

            // Any other marker keeps the scale its new mesh was created with.
            if (isProjection || this is MeasurementLineMarker2DDrawable)
            {
                await this.SetScale();
            }
        }

        private async Task RemoveFromThreeScene(Scene scene)
        {
            await scene.Remove(this.markupLineMarker);

            if (this.markerNumberDrawable is not null)
            {
                await scene.Remove(markerNumberDrawable);
            }
        }

        public async Task SetScale()
        {
            // These values are cached so that FollowIVewAsync can tell when the view has not
            // moved.
            this.lastZoom = this.Viewer.View.Zoom;
            this.lastPosition = this.Viewer.View.Position;
            var scale = this.Viewer.View.GetZoomScale();

            await this.markupLineMarker.SetScale(scale);

            if (this.markerNumberDrawable is not null)
            {
                await this.markerNumberDrawable.SetScale(scale);
            }
        }

        public async Task FollowIVewAsync(IView view)
        {
            // Rescaling happens only when the zoom or the position has changed since the last
            // SetScale.
            if (this.lastZoom == view.Zoom && this.lastPosition == view.Position)
            {
                return;
            }

            if (isProjection || this is MeasurementLineMarker2DDrawable)
            {
                await this.SetScale();
            }
        }
    }
}
