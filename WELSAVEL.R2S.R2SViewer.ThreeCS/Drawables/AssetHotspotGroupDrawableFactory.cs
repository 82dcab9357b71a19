/*
 * Builds the Three.js objects for a hotspot group marker at a given position. The first call to
 * CreateDrawableAsync runs Initialize, which creates one fill material, one border material, one
 * circle geometry and one ring geometry; every later group reuses these same objects. Each group
 * is then created through interop with the current camera, the number of hotspots, and the font
 * size and colour. The result is wrapped in an AssetHotspotGroupDrawable, and the chunk index
 * serves as the group's id.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Modules.HotspotEngine;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class AssetHotspotGroupDrawableFactory
    {
        private const float WebSize = 32f;
        private const float WebBorderThickness = 2f;
        private const float WebFontSize = 14f;

        private const int FillColour = 0x146b7f;
        private const float FillColourOpacity = 0.6f;
        private const int BorderColour = 0xF2F2F3;
        private const int FontColour = 0xF2F2F3;

        private const double BaseShapeSize = 32.0;

        public Interop.R2SViewerInterop R2SViewerInterop { get; }
        public Three Three { get; }

        public IGeometry BaseShapeFillGeometry { get; private set; }

        public IGeometry BaseShapeBorderGeometry { get; private set; }

        public IMaterial BaseShapeFillMaterial { get; private set; }

        public IMaterial BaseShapeBorderMaterial { get; private set; }

        /// <summary>
        /// With a base size of 32, the outer radius is 16 and the inner radius is 16 - 2 = 14, so
        /// the ring border is 2 units wide.
        /// </summary>
        private const double OuterRadius = BaseShapeSize / 2;
        private const double BorderThickness = 2;
        private const double InnerRadius = BaseShapeSize / 2 - BorderThickness;
        private const double FontAdjustmentFactor = 1.3f;
        /// <summary>
        /// 14 * 1.3 gives a font size of about 18.2, since the float literal widens to a double.
        /// </summary>
        private const double FontSize = WebFontSize * FontAdjustmentFactor;

        /// <summary>
        /// The circle and the ring both use this segment count, so their edges line up.
        /// </summary>
        private const int Segments = 32;

        static readonly Layer layer = Layer.AssetHotspotGroup;
        private bool isInitialised = false;
        private readonly Interop.R2SViewerInterop interop;
        private string viewerId;
        private Func<ICamera> getCameraFunc;
        private IGeometry fillGeometry;
        private IGeometry borderGeometry;
        private IMaterial fillMaterial;
        private IMaterial borderMaterial;

        public async Task<IDrawable> CreateDrawableAsync(int chunkIndex, WELSAVEL.R2S.Core.DataTransfer.Vector3D position, IList<IHotspot> hotspots)
        {
            await Initialize();

            // The same id is used for the pointer identifier and for the returned drawable.
            var id = (AssetHotspotGroupId)chunkIndex;
            var identifier = new PointerInteractiveIdentifier(id, layer, nameof(AssetHotspotGroupDrawable));

            // The X format turns FontColour into "#F2F2F3".
            var group = await Interop.HotspotGroup.CreateAsync(
                R2SViewerInterop,
                BaseShapeFillGeometry! /*Is always set by now.*/,
                BaseShapeFillMaterial! /*Is always set by now.*/,
                BaseShapeBorderGeometry! /*Is always set by now.*/,
                BaseShapeBorderMaterial! /*Is always set by now.*/,
                getCameraFunc(),
                1.5 / 3,
                viewerId,
                position,
                hotspots.Count,
                fontSize: FontSize,
                colour: $"#{FontColour:X}",
                (int)layer,
                identifier);

            return new AssetHotspotGroupDrawable(Three, id, layer, hotspots, group);
        }

        private async Task Initialize()
        {
            // Later calls return here, so the geometries and materials are created only once and
            // then shared by all groups.
            if (isInitialised) return;

            // These literals hold the same values as FillColour and BorderColour.
            BaseShapeFillMaterial = await MeshBasicMaterial.CreateAsync(Three, 0x14_6b_7f, opacity: FillColourOpacity);
            BaseShapeBorderMaterial = await MeshBasicMaterial.CreateAsync(Three, 0xF2_F2_F3);

            BaseShapeFillGeometry = await CircleGeometry.CreateAsync(Three, OuterRadius, Segments);
            // The ring spans the full circle, from 0 to 2π, with a single ring segment.
            BaseShapeBorderGeometry = await RingGeometry.CreateAsync(Three, InnerRadius, OuterRadius, Segments, 1, 0.0, Math.PI * 2);
            // This flag is set only after all four objects have been created.
            isInitialised = true;
        }
    }
}
