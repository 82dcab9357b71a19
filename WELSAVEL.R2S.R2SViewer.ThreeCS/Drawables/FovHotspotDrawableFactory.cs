/*
 * Builds field-of-view hotspot drawables from a circular fill and a ring border that are grouped
 * and scaled as one object. Create first runs Initialize, which builds the shared geometries and
 * materials only once per factory instance. Create then makes two meshes from those shared
 * resources, puts them in a scaled group and hands them to a new FovHotspotDrawable with the cone
 * material and target scene.
 */
using PNextThreeLoader;
using System;
using System.Threading.Tasks;
using ThreeCS;
using Color = System.Drawing.Color;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class FovHotspotDrawableFactory
    {
        #region Private constants
        /// <summary>
        /// WebSize is 24 and the border thickness is 2, so the scale factor is 24 / 0.12 = 200,
        /// where 0.12 is twice OuterRadius.
        /// </summary>
        private const float WebSize = 6 * 4f;
        private const float WebBorderThickness = 0.5f * 4;
        private const float WebToObjectScaleFactor = WebSize / 0.12f;

        /// <summary>
        /// Colours are 0xRRGGBB integers, and fills are drawn at 60% opacity.
        /// </summary>
        private const int PointCloudFillColour = 0x4E5056;
        private const int SphericalFillColour = 0x1463FF;
        private const float FillColourOpacity = 0.6f;
        private const int BorderColour = 0xF2F2F3;
        #endregion

        #region Shape Drawings
        /// <summary> Radius of the outer circle. </summary>        
        private const double OuterRadius = 0.06f;

        /// <summary> Thickness of the border. </summary>
        private const double BorderThickness = 0.01f;

        /// <summary> Radius of the inner circle, OuterRadius - BorderThickness. </summary>
        private const double InnerRadius = OuterRadius - BorderThickness;

        /// <summary> Number of segments for both circle and ring - set higher for smoother circle. </summary>
        private const int Segments = 32;
        #endregion

        /// <summary>
        /// Every drawable made by any factory instance goes on this one layer.
        /// </summary>
        private static readonly Layer layer = Layer.FovCone;

        private bool isInitialised = false;

        private readonly Three three;

        #region Properties
        public Three Three {  get; }

        public IGeometry BaseShapeFillGeometry { get; private set; }
        public IGeometry BaseShapeBorderGeometry { get; private set; }

        public IMaterial BaseShapeFillPointCloudMaterial { get; private set; }
        public IMaterial BaseShapeBorderMaterial { get; private set; }
        public IMaterial FovConeMaterial { get; private set; }
        #endregion

        private IGeometry fillGeometry;
        private IGeometry borderGeometry;
        private IMaterial fillMaterial;
        private IMaterial borderMaterial;
        private IMaterial coneMaterial;

        /// <summary>
        /// Builds the two materials, two geometries and the cone material, each awaited in turn and
        /// stored in the public properties that Create and the mesh helpers read.
        /// </summary>
        private async Task Initialize()
        {
            // Repeat calls return at once, so the resources are built only once per factory.
            if (isInitialised)
            {
                return;
            }

            // Initialize the materials
            BaseShapeFillPointCloudMaterial = await MeshBasicMaterial.CreateAsync(
                Three,
                PointCloudFillColour,
                opacity: FillColourOpacity);
            BaseShapeBorderMaterial = await MeshBasicMaterial.CreateAsync(
                Three,
                BorderColour,
                opacity: 1);

            // Create the circle and ring geometry
            BaseShapeFillGeometry =
                await CircleGeometry.CreateAsync(Three, OuterRadius, Segments);

            // We create the outer ring border
            BaseShapeBorderGeometry = await RingGeometry.CreateAsync(Three,
                InnerRadius, OuterRadius, Segments, 1, 0, Math.Tau);

            // Create the gradient, but at 100% opacity - spherical fill
            var gradientTexture = await GradientTexture.CreateAsync(Three, 256, 256, new Tuple<float, string>[]
            {
                    new Tuple<float, string>(0, "#7493A8FF"),
                    new Tuple<float, string>(0.3f, "#7493A8EE"),
                    new Tuple<float, string>(1, "#7493A8" + "00")
            }); // RGB + Opacity

            // The cone material has a white base colour and uses the 256x256 gradient above. Its
            // stops move from alpha FF at 0, through EE at 0.3, to 00 at 1, so the cone fades to
            // fully transparent at the far end.
            FovConeMaterial = await MeshBasicMaterial.CreateAsync(
                Three, 0xFFFFFF, useTextureAlpha: false, texture: gradientTexture);

            // The flag is set only after every await succeeds, so a failed step leaves it false
            // and the next Create repeats the whole setup.
            isInitialised = true;
        }

        /// <summary>
        /// Each child is configured and added to a new empty object. The group itself is then
        /// configured and scaled.
        /// </summary>
        private async Task<Object3D> CreateGroupObject(
            double scale, params Object3DBase[] objects)
        {
            var mesh = await Object3D.CreateAsync(Three);
            foreach (var mesh2 in objects)
            {
                ConfigureObject(mesh2);
                await mesh.Add(mesh2);
            }

            ConfigureObject(mesh);
            // Scale goes on the group, not on the children. With scale 2, the 0.06 outer radius
            // appears as 0.12.
            await mesh.SetScale(scale);

            return mesh;
        }

        public async Task<FovHotspotDrawable> Create(
            double scale, float drawDistance, Scene targetScene)
        {
            // Must come first, because the mesh helpers read geometries and materials that are
            // null until Initialize has run.
            await Initialize();

            var webMesh =
                await CreateBaseShapeMesh();
            var webBorderMesh =
                await CreateBaseShapeBorderMesh();
            var group =
                await CreateGroupObject(scale, webMesh, webBorderMesh);

            // The drawable gets the fill and cone materials but not the border material.
            return new FovHotspotDrawable(
                Three,
                layer,
                BaseShapeFillPointCloudMaterial,
                FovConeMaterial,
                webMesh,
                webBorderMesh,
                group,
                drawDistance,
                targetScene);
        }

        /// <summary>
        /// Makes a new mesh on each call, reusing the geometry and material built once in
        /// Initialize.
        /// </summary>
        private async Task<Mesh> CreateBaseShapeMesh()
        {
            return await Mesh.CreateAsync(Three, BaseShapeFillGeometry, BaseShapeFillPointCloudMaterial);
        }

        private async Task<Mesh> CreateBaseShapeBorderMesh()
        {
            return await Mesh.CreateAsync(Three, BaseShapeBorderGeometry, BaseShapeBorderMaterial);
        }
    }
}
