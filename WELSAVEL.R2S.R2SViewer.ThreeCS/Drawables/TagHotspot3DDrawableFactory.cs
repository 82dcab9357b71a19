/*
 * Builds 3D hotspot markers for tags and shares the geometries and materials among them. Build
 * first awaits Initialize, which creates the common plane, badge circle and ring geometries and
 * the label and border materials one time. Per-colour materials are cached in dictionaries keyed
 * by colour, so markers with equal colours reuse one material. Build then resolves the icon
 * geometry, badge and dataset colours and passes them all to TagHotspot3D.CreateAsync. The
 * delegate fields and viewer settings must be assigned before Build runs, because it invokes them
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using ThreeCS;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class TagHotspot3DDrawableFactory
    {
        #region Constants

        private const float PixelSize = 24f;
        private const float PixelIconSize = 16f;

        private const float SpatialSize = 12f;
        private const float SpatialIconSize = 8f;

        /// <summary>
        /// Colours are 24-bit RGB integers written as 0xRRGGBB and passed straight to
        /// MeshBasicMaterial.CreateAsync.
        /// </summary>
        private const int FillColour = 0xA11FFF;
        private const float FillColourOpacity = 1f;

        private const int FillHoverColour = 0x9500FF;
        private const int LabelColour = 0xF2F2F3;
        private const int SelectedColour = 0x6D00BB;


        private const int BadgeBorderColour = 0xF2F2F3;
        private const int BadgeFontColour = 0x242628;

        /// <summary>
        /// Used for both the badge circle and the badge ring, so the fill edge and the border
        /// outline have matching vertices.
        /// </summary>
        private const int Segments = 32;

        /// <summary>
        /// Used for the pointer identifier, the drawable, and cast to int as the render layer of
        /// the 3D object.
        /// </summary>
        private static readonly Layer layer = R2SViewer.Core.Layer.TagHotspot;

        #endregion

        #region Settings

        public R2SViewerInterop R2SViewerInterop { get; }
        public Three Three { get; }
        public float BaseShapeSize { get; }
        public float IconSize { get; }
        public double BadgeOuterRadius { get; }
        public double BadgeBorderThickness { get; }
        public double BadgeInnerRadius { get; }
        public double BadgeFontSize { get; }

        #endregion

        private IGeometry BaseShapeFillGeometry { get; set; }
        private IMaterial BaseShapeFillMaterial { get; set; }
        private IMaterial LabelMaterial { get; set; }
        private IMaterial BaseShapeHoverMaterial { get; set; }
        private IMaterial BaseShapeSelectedMaterial { get; set; }
        private IMaterial BadgeBorderMaterial { get; set; }
        private IGeometry BadgeFillGeometry { get; set; }
        private IGeometry BadgeBorderGeometry { get; set; }
        public ICamera Camera { get; private set; }

        /// <summary>
        /// Fill, hover and selected materials are all stored here, keyed only by colour. A colour
        /// used as the fill of one dataset and as the hover of another therefore maps to a single
        /// material.
        /// </summary>
        private readonly Dictionary<int, IMaterial> fillMaterialDictionary = new();
        private readonly Dictionary<int, IMaterial> hoverColourDictionary = new();
        private readonly Dictionary<int, IMaterial> selectedColourDictionary = new();
        /// <summary>
        /// Keyed by the badge's own colour, or by BadgeBorderColour when the hotspot gives no badge
        /// colour.
        /// </summary>
        private readonly Dictionary<int, MeshBasicMaterial> badgeFillMaterialDictionary = new();

        /// <summary>
        /// Set only at the end of Initialize, after every awaited creation has succeeded.
        /// </summary>
        private bool isInitialised;
        private readonly R2SViewerInterop viewerInterop;
        private Func<string, double, Task<IGeometry>> getIconFunc;
        private Func<TagDatasetId?, string> getIconResourceNameFunc;
        private Func<TagDatasetId?, TagDatasetColoursModel> getColoursFunc;
        private bool shouldScaleToZoom;
        private string viewerId;
        private bool shouldBillboard;
        private Func<ICamera> getCameraFunc;

        public async Task<TagHotspot3DDrawable> Build(TagHotspot tagHotspot, Vector3D position)
        {
            await Initialize();

            // A hotspot with its own id becomes a pixel marker identified by that id. Without one
            // it becomes a spatial marker identified by its tag id.
            var type = tagHotspot.TagHotspotId != null ? HotspotMarkerType.Pixel : HotspotMarkerType.Spatial;
            var markerId = tagHotspot.TagHotspotId != null ? (IId)tagHotspot.TagHotspotId : tagHotspot.TagId;

            var identifier = new PointerInteractiveIdentifier(
                markerId,
                layer,
                nameof(TagHotspot3DDrawable),
                (int)type
            );

            // Null when the icon lookup throws NullReferenceException, and then the marker is
            // built with no label.
            var labelGeom = await TryGetOrCreateLabelGeometry(tagHotspot.TagDatasetId);

            // Either a colour or non-empty text turns the badge on. With text but no colour, the
            // fill falls back to BadgeBorderColour, so fill and border share one colour.
            var hasBadge = tagHotspot.BadgeColour is not null || !string.IsNullOrEmpty(tagHotspot.BadgeText);
            MeshBasicMaterial badgeFillMaterial = null;
            if (hasBadge)
            {
                var s = tagHotspot.BadgeColour ?? BadgeBorderColour;
                if (!badgeFillMaterialDictionary.TryGetValue(s, out badgeFillMaterial))
                {
                    badgeFillMaterial = await MeshBasicMaterial.CreateAsync(Three, s, null, Blending.NormalBlending, false, true);
                    badgeFillMaterialDictionary.Add(s, badgeFillMaterial);
                }
            }

            // The colour lookup runs on every build, but a material is created only for a colour
            // not yet cached. For example, two datasets with fill 0xA11FFF share one material.
            var colours = getColoursFunc(tagHotspot.TagDatasetId);
            if (!fillMaterialDictionary.TryGetValue(colours.FillColour, out var fillMaterial))
            {
                fillMaterial = await MeshBasicMaterial.CreateAsync(Three, colours.FillColour, null, Blending.NormalBlending, false, true);
                fillMaterialDictionary.Add(colours.FillColour, fillMaterial);
            }

            if (!fillMaterialDictionary.TryGetValue(colours.HoverColour, out var hoverMaterial))
            {
                hoverMaterial = await MeshBasicMaterial.CreateAsync(Three, colours.HoverColour, null, Blending.NormalBlending, false, true);
                fillMaterialDictionary.Add(colours.HoverColour, hoverMaterial);
            }

            if (!fillMaterialDictionary.TryGetValue(colours.SelectedColour, out var selectedMaterial))
            {
                selectedMaterial = await MeshBasicMaterial.CreateAsync(Three, colours.SelectedColour, null, Blending.NormalBlending, false, true);
                fillMaterialDictionary.Add(colours.SelectedColour, selectedMaterial);
            }

            // Badge and label arguments are null when that part is absent. The font colour is
            // formatted as hex, so 0x242628 gives "#242628". Because X does not pad, leading zero
            // digits would be dropped.
            var tagHotspot3D = await TagHotspot3D.CreateAsync(
                R2SViewerInterop,
                BaseShapeFillGeometry,
                fillMaterial,
                hoverMaterial,
                selectedMaterial,
                labelGeom is not null,
                labelGeom,
                labelGeom is not null ? LabelMaterial : null,
                hasBadge,
                hasBadge ? BadgeBorderGeometry : null,
                hasBadge ? BadgeFillGeometry : null,
                hasBadge ? BadgeBorderMaterial : null,
                hasBadge ? badgeFillMaterial : null,
                hasBadge ? tagHotspot.BadgeText : null,
                hasBadge ? $"#{BadgeFontColour:X}" : null,
                hasBadge ? BadgeFontSize : null,
                getCameraFunc(),
                shouldBillboard,
                shouldScaleToZoom,
                shouldScaleToZoom ? 0.5 : 100,
                viewerId,
                position,
                (int)layer,
                identifier
            );

            return new TagHotspot3DDrawable(Three, layer, tagHotspot, tagHotspot3D);
        }

        /// <summary>
        /// A ValueTask suits this method, because after the first successful run it returns at once
        /// without awaiting. If any creation throws, isInitialised stays false and the next Build
        /// repeats every step.
        /// </summary>
        async ValueTask Initialize()
        {
            if (isInitialised)
                return;

            var fillMaterial = await MeshBasicMaterial.CreateAsync(Three, FillColour, null, Blending.NormalBlending, false, true);
            BaseShapeFillMaterial = fillMaterial;

            // The label material is the only one here given Side.BackSide, and it draws back faces
            // only.
            var labelMaterial = await MeshBasicMaterial.CreateAsync(Three, LabelColour, null, Blending.NormalBlending, false, true, 1, Side.BackSide);
            LabelMaterial = labelMaterial;

            var fillHoverMaterial = await MeshBasicMaterial.CreateAsync(Three, FillHoverColour, null, Blending.NormalBlending, false, true);
            BaseShapeHoverMaterial = fillHoverMaterial;

            var selectedMaterial = await MeshBasicMaterial.CreateAsync(Three, SelectedColour, null, Blending.NormalBlending, false, true);
            BaseShapeSelectedMaterial = selectedMaterial;

            var fillGeom = await PlaneGeometry.CreateAsync(Three, BaseShapeSize, BaseShapeSize);
            BaseShapeFillGeometry = fillGeom;

            var borderMaterial = await MeshBasicMaterial.CreateAsync(Three, BadgeBorderColour, null, Blending.NormalBlending, false, true);
            BadgeBorderMaterial = borderMaterial;

            // The fill is a full disc at the outer radius. The ring spans from the inner to the
            // outer radius and is drawn as the border over the fill's rim.
            var badgeFillGeom = await CircleGeometry.CreateAsync(Three, BadgeOuterRadius, Segments);
            BadgeFillGeometry = badgeFillGeom;

            var badgeBorderGeom = await RingGeometry.CreateAsync(Three, BadgeInnerRadius, BadgeOuterRadius, Segments);
            BadgeBorderGeometry = badgeBorderGeom;

            isInitialised = true;
        }

        /// <summary>
        /// The resource name is resolved outside the try, so exceptions from that lookup propagate.
        /// Only a NullReferenceException from loading the icon is turned into a null result; any
        /// other exception reaches the caller.
        /// </summary>
        async Task<IGeometry> TryGetOrCreateLabelGeometry(TagDatasetId? tagDatasetId)
        {
            var iconResourceName = getIconResourceNameFunc(tagDatasetId);
            try
            {
                var iconGeometry = await getIconFunc(iconResourceName, IconSize);
                return iconGeometry;
            }
            catch (NullReferenceException) { }

            return null;
        }
    }
}
