/*
 * Finds which pointer-interactive objects lie under a mouse position and turns their identifiers
 * back into live objects. GetIntersectingObjectIdentifiers raycasts the image scene and then the
 * 2D overlay scene, once per layer, and collects identifiers without duplicates.
 * GetInteractiveFromIdentifier resolves one identifier by asking the engines, then the
 * measurements, then the scene drawables. The scene–camera pairs and the layer list are fixed when
 * the object is built.
 */
using System;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using ThreeCS;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public class ThreeIntersectionTester : IIntersectionTester
{
    public ThreeCS.Raycaster Raycaster { get; }

    public ThreeViewer Viewer { get; }

    /// <summary>
    /// Index 0 is the image scene with the perspective camera and index 1 is the overlay scene with
    /// its camera; the loop uses these indices to apply the viewport's camera overrides.
    /// </summary>
    private readonly ValueTuple<ThreeCS.Scene, IR2SCamera>[] sceneCameraPair;

    private readonly Layer[] clickableLayers;

    private readonly ThreeViewer viewer;

    private readonly ThreeCS.Raycaster raycaster;

    public ThreeIntersectionTester(ThreeViewer viewer, ThreeCS.Raycaster raycaster)
    {
        this.viewer = viewer;
        this.raycaster = raycaster;
        Viewer = viewer;
        Raycaster = raycaster;
        sceneCameraPair =
        [
            (viewer.Scene.ImageScene, viewer.Scene.PrimaryPerspectiveCamera),
            (viewer.Scene.Overlay2DScene, viewer.Scene.PrimaryOverlay2DCamera),
        ];
        // Every Layer value is tested, so each scene costs one raycast per layer.
        clickableLayers = Enum.GetValues<Layer>().Distinct().ToArray();
    }

    /// <summary>
    /// Casts a ray from the mouse (in normalised device coordinates) through each scene, with the viewport's own cameras
    /// where it has them, and gives the identifiers of the nearest interactive object on each layer.
    /// </summary>
    public IList<PointerInteractiveIdentifier> GetIntersectingObjectIdentifiers(IViewport viewport, System.Numerics.Vector2 mouse)
    {
        var identifiers = new List<PointerInteractiveIdentifier>();
        var ownViewport = viewport as Viewport;

        for (var i = 0; i < sceneCameraPair.Length; i++)
        {
            var (scene, camera) = sceneCameraPair[i];
            // Overrides apply only when the viewport is a concrete Viewport; any other IViewport
            // uses the primary cameras.
            if (i == 0 && ownViewport?.OverrideActiveCamera != null)
                camera = ownViewport.OverrideActiveCamera;
            if (i == 1 && ownViewport?.OverrideOverlay2DCamera != null)
                camera = ownViewport.OverrideOverlay2DCamera;

            // The interop raycast needs an ICamera, so a pair with a null scene or a camera of
            // another type is skipped.
            if (scene is null || camera is not ICamera threeCamera)
                continue;

            foreach (var layer in clickableLayers)
            {
                var identifier = viewer.R2SViewerInterop.GetIntersect<PointerInteractiveIdentifier>(raycaster, scene, threeCamera, mouse, (int)layer, "pointerInteractiveIdentifier");
                // Hits with equal Id, Type and SubType are kept once, and the first one wins:
                // image scene before overlay, then layers in enum order.
                if (identifier != null && !identifiers.Any(x => x.Id == identifier.Id && x.Type == identifier.Type && x.SubType == identifier.SubType))
                    identifiers.Add(identifier);
            }
        }

        return identifiers;
    }

    /// <summary>
    /// Finds the object an identifier stands for: asked first of the active viewer's engines, then of the measurements,
    /// then of the interactive drawables in the scene.
    /// </summary>
    public IPointerInteractive GetInteractiveFromIdentifier(PointerInteractiveIdentifier identifier)
    {
        // The hotspot engine is asked before the markup engine; a missing active viewer gives null
        // engines, which are passed over.
        var engines = new IEnginePointerInteractive[] { viewer.ActiveViewer?.ViewerHotspotEngine, viewer.ActiveViewer?.ViewerMarkupEngine };
        foreach (var engine in engines)
        {
            var interactive = engine?.ParsePointerIdentifier(identifier);
            if (interactive != null)
                return interactive;
        }

        // Measurements are searched only for a Type starting with "Measurement", and they match on
        // Id alone.
        if (identifier.Type?.StartsWith("Measurement") == true && viewer.ViewerMeasurementEngine != null)
        {
            var measurement = viewer.ViewerMeasurementEngine.Measurements.OfType<IPointerInteractive>().FirstOrDefault(m => m.Id?.Value == identifier.Id);
            if (measurement != null)
                return measurement;
        }

        // Drawables must match both Id and Layer; with no match the result is null.
        return viewer.Scene.Drawables.OfType<IPointerInteractive>().FirstOrDefault(d => d.Id?.Value == identifier.Id && (int)d.Layer == identifier.Layer);
    }
}
