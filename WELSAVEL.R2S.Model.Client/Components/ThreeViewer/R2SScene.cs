/*
 * Builds and runs a Three.js-backed scene with three Three scenes (image, 2D overlay, HUD) and a
 * fixed set of perspective and orthographic cameras, each given its own layers. InitializeScene
 * must run first, because it creates the scenes, cameras and LayerManager that the other members
 * use. Drawables are added to and removed from a Three scene through Add, Remove and the RemoveAll
 * overloads, which keep the drawable and updateable lists in step. Update drives every updateable
 * each frame. CameraRangeChanged pushes a new far plane to the perspective cameras and then raises
 * CameraDepthChanged.
 */
using Codify.Common.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ThreeCS;
using ThreeCS.Geometries;
using ThreeCS.Materials;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Tweens;
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public partial class R2SScene
{
    public double CameraFar { get; set; }
    /// <summary>
    /// Distance between the near and far planes, set only in CameraRangeChanged as CameraFar minus
    /// CameraNear.
    /// </summary>
    public double CameraDepth { get; private set; }

    /// <summary>
    /// Vertical extent of every orthographic camera: top 1 minus bottom -1 gives 2, and the
    /// horizontal extent is this value times the aspect ratio.
    /// </summary>
    public const double OrthographicFrustumSize = 2.0;
    private const double CameraNear = 0.01;
    private double _previousrotationz;
    private double _previousrotationx;
    public event EventHandler<EventArgs> CameraDepthChanged;
    public event EventHandler? LastTweenUnloaded;

    #region Private Members
    /// <summary>
    /// Every drawable added through Add; updateables holds the subset that also implements
    /// IUpdateable, and both lists are changed together in Add and Remove.
    /// </summary>
    private readonly List<IDrawable> drawables;
    private readonly List<IUpdateable> updateables;
    private readonly List<IUpdateable> updateablesPendingRemoval;
    private readonly List<MoveAndRotateTween> tweens;
    /// <summary>
    /// True while at least one tween in the tweens list is not yet exhausted; an empty list gives
    /// false.
    /// </summary>
    public bool HasActiveTweens
    {
        get
        {
            return tweens.Where(t => !t.IsExhausted).Any();
        }
    }
    private EventHandler? BeforeUpdate;
    private readonly Three three;
    private Scene? imageScene;
    private Scene? overlay2DScene;
    private GlobalVisualSettings? globalVisualSettings;
    private Scene? hudScene;
    #endregion

    public virtual IReadOnlyList<IDrawable> Drawables { get { return drawables; } }
    internal IReadOnlyList<IUpdateable> Updateables { get { return updateables; } }
    public Three Three { get { return three; } }
    public virtual Scene? ImageScene
    {
        get { return imageScene; }
        private set { imageScene = value; }
    }
    public virtual Scene? Overlay2DScene
    {
        get { return overlay2DScene; }
        private set { overlay2DScene = value; }
    }
    public virtual GlobalVisualSettings? GlobalVisualSettings
    {
        get { return globalVisualSettings; }
        private set { globalVisualSettings = value; }
    }
    public Scene? HudScene
    {
        get { return hudScene; }
        private set { hudScene = value; }
    }

    public virtual List<IR2SPerspectiveCamera> PerspectiveCameras { get; } = new List<IR2SPerspectiveCamera>();
    public virtual List<IR2SOrthographicCamera> OrthographicCameras { get; } = new List<IR2SOrthographicCamera>();
    public virtual IR2SPerspectiveCamera? PrimaryPerspectiveCamera { get; set; }
    public virtual IR2SOrthographicCamera? PrimaryOverlay2DCamera { get; private set; }
    public IR2SOrthographicCamera? PrimaryHudCamera { get; private set; }
    public virtual IR2SPerspectiveCamera? SecondaryPerspectiveCamera { get; private set; }
    public IR2SPerspectiveCamera? PointCloudCrossHairCamera { get; private set; }
    public IR2SOrthographicCamera? SecondaryOverlay2DCamera { get; private set; }
    public IR2SOrthographicCamera? SecondaryHudCamera { get; private set; }
    public virtual IR2SPerspectiveCamera? Perspective2DCamera { get; private set; }
    public virtual IR2SPerspectiveCamera? Perspective3DCamera { get; private set; }
    public LayerManager? LayerManager { get; private set; }

    /// <summary>
    /// Prints, for each Layer value and each perspective camera, whether LayerManager reports that
    /// layer visible. LayerManager is assigned in InitializeScene, so this needs that call first.
    /// </summary>
    public void GetAllLayerVisibility()
    {
        Console.WriteLine("Camera Layer visibility:");
        foreach (Layer layer in Enum.GetValues<Layer>())
        {
            foreach (var camera in PerspectiveCameras)
            {
                Console.WriteLine(GetCameraName(camera) + " visibility of " + layer.ToString() + " : " + LayerManager.IsVisible(layer, camera).ToString());
            }
        }
    }

    /// <summary>
    /// The drawable joins the list before it is awaited into the Three scene, and it becomes
    /// updateable only after that await. Update therefore never drives a drawable that is still
    /// being added.
    /// </summary>
    public async Task Add(IDrawable drawable, Scene scene)
    {
        drawables.Add(drawable);
        await drawable.AddToThreeScene(scene);
        if (drawable is IUpdateable updateable) updateables.Add(updateable);
    }

    /// <summary>
    /// A null toRemove does nothing. Each drawable is removed from the lists and the scene before
    /// it is disposed. IDisposable is preferred, and DisposeAsync runs only for drawables that
    /// implement IAsyncDisposable without IDisposable.
    /// </summary>
    public async ValueTask RemoveAll(Scene scene, IEnumerable<IDrawable>? toRemove, bool dispose)
    {
        Param.RequireNotNull(scene, nameof(scene));

        if (toRemove is not null)
        {
            foreach (IDrawable drawable in toRemove)
            {
                await Remove(drawable, scene);

                if (dispose)
                {
                    if (drawable is IDisposable dsp) dsp.Dispose();
                    else if (drawable is IAsyncDisposable dspAsync) await dspAsync.DisposeAsync();
                }
            }
        }
    }

    /// <summary>
    /// Passes a ToArray snapshot, because Remove deletes from drawables while RemoveAll is
    /// iterating.
    /// </summary>
    public virtual async ValueTask RemoveAll(Scene scene, bool dispose)
    {
        Param.RequireNotNull(scene, nameof(scene));
        await RemoveAll(scene, drawables.ToArray(), dispose);
    }
    /// <summary>
    /// Compares exact runtime types via GetType, so a subclass of a listed type does not match it.
    /// The drawables are iterated as a snapshot for the same reason as the overload above.
    /// </summary>
    public virtual async ValueTask RemoveAll(Scene scene, bool dispose, params Type[] types)
    {
        Param.RequireNotNull(scene, nameof(scene));
        Param.RequireNotNull(types, nameof(types));

        if (drawables != null && drawables.Count > 0)
        {
            var typesHashSet = new HashSet<Type>();
            typesHashSet.AddRange(types);

            var toRemove = new List<IDrawable>();

            foreach (IDrawable drawable in drawables.ToArray())
            {
                if (!typesHashSet.Contains(drawable.GetType()))
                {
                    toRemove.Add(drawable);
                }
            }

            await RemoveAll(scene, toRemove, dispose);
        }
    }

    /// <summary>
    /// The drawable leaves both lists before RemoveFromThreeScene is awaited, so a concurrent
    /// Update no longer drives it while it is being taken out of the scene.
    /// </summary>
    public virtual async Task Remove(IDrawable drawable, Scene scene)
    {
        Param.RequireNotNull(drawable, nameof(drawable));
        Param.RequireNotNull(scene, nameof(scene));
        drawables.Remove(drawable);
        if (drawable is IUpdateable updateable) this.updateables.Remove(updateable);
        await drawable.RemoveFromThreeScene(scene);
    }
    /// <summary>
    /// Starts every updateable's Update before awaiting any of them, so they run concurrently, and
    /// then waits for all of them with WhenAll. Iterating a ToList copy keeps the loop off the live
    /// list.
    /// </summary>
    public async Task Update(IView view, SimulationTime time)
    {
        //EXECUTE ALL TWEENS IN PARALLEL
        if (updateables.Count > 0)
        {
            Task[] tasks = new Task[updateables.Count];
            int i = 0;
            foreach (IUpdateable updateable in updateables.ToList())
            {
                tasks[i++] = updateable.Update(view, time);
            }
            await Task.WhenAll(tasks);
        }
    }
    //the camera far plane and the camera depth calculated from max settigs from the sattings page
    public async Task CameraRangeChanged()
    {
        // Example: a render distance of 100 gives CameraFar 100 and CameraDepth 99.99.
        CameraFar = GlobalVisualSettings.PointCloudRenderDistance;
        CameraDepth = CameraFar - CameraNear;

        // Only perspective cameras get the new far plane, and each needs UpdateProjectionMatrix
        // afterwards for the change to reach its projection. The orthographic cameras keep their
        // fixed far of 1000.
        foreach (IR2SPerspectiveCamera camera in PerspectiveCameras)
        {
            await camera.SetFar(CameraFar);
            await ((IR2SCamera)camera).UpdateProjectionMatrix();
        }
        // Raised only after every camera has been updated, so handlers see the new far plane
        // already applied.
        CameraDepthChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Creates the three scenes and seven cameras and registers each camera's layers through
    /// LayerManager.Set. The perspective cameras are built with the current CameraFar, and later
    /// changes reach them only through CameraRangeChanged.
    /// </summary>
    public async ValueTask InitializeScene(LayerManager layerManager, WindowInfo windowDetail)
    {
        ImageScene = await Scene.CreateAsync(Three);
        LayerManager = layerManager;
        Overlay2DScene = await Scene.CreateAsync(Three);
        HudScene = await Scene.CreateAsync(Three);
        //For settings point cloud cameras viewing volume
        double wToHRatio = (double)windowDetail.Width / (double)windowDetail.Height;

        #region Perspective 3D Cameras

        #region Primary Perspective Camera

        // Arguments are a 90 degree field of view, the window aspect ratio, the near plane of 0.01
        // and the current CameraFar.
        ThreePerspectiveCamera primaryPerspectiveCamera = await ThreePerspectiveCamera.CreateAsync(Three, 90, wToHRatio, CameraNear, CameraFar);
        await primaryPerspectiveCamera.SetRotation(0, 0, 0);
        Perspective3DCamera = primaryPerspectiveCamera;
        PrimaryPerspectiveCamera = primaryPerspectiveCamera;
        PerspectiveCameras.Add(primaryPerspectiveCamera);
        await LayerManager.Set(primaryPerspectiveCamera, Layer.Selection, Layer.RenderTextsOnTop);
        primaryPerspectiveCamera.SetPosition(0, 0, 0);
        // This point light is parented to the camera in the next steps, so it moves with the
        // camera and lights whatever the camera faces.
        var ambient3DLight = await ThreeCS.PointLight.CreateAsync(Three, 0xffffff, 2, 3);
        ambient3DLight.SetPosition(0, 0, 0);
        await Three.SetAsync(ambient3DLight.Reference, "decay", 1.0);
        await primaryPerspectiveCamera.Add(ambient3DLight);
        // The camera itself must be in ImageScene for its child point light to take part in
        // rendering.
        await ImageScene.Add(primaryPerspectiveCamera);
        // Lights the whole ImageScene evenly, in addition to the point light carried by the
        // camera.
        var ambientLight = await ThreeCS.AmbientLight.CreateAsync(Three, 0xffffff, 1.5, 3);
        await ImageScene.Add(ambientLight);
        #endregion

        #endregion

        #region Orthographic Overlay 2D cameras

        #region Primary Overlay2D Camera

        // Camera for overlay images like region images, thumbnail images an so on.
        // All other images are on Perspective3D Camera
        var primaryOverlay2DCamera = await ThreeOrthographicCamera.CreateAsync(
            three: Three,
            left: OrthographicFrustumSize * wToHRatio / -2,
            right: OrthographicFrustumSize * wToHRatio / 2,
            top: 1,
            bottom: -1,
            near: 0,
            far: 1000); //far should not less then 100
        PrimaryOverlay2DCamera = primaryOverlay2DCamera;
        OrthographicCameras.Add(primaryOverlay2DCamera);
        // Is given only the Selection layer, unlike the HUD camera below, which is given every
        // Layer value.
        await LayerManager.Set(primaryOverlay2DCamera, Layer.Selection);
        // Lookat cause the object (camera) to look at the target position.
        await primaryOverlay2DCamera.LookAt(-Vector3D.UnitZ);

        #endregion

        #region Overlay2DHud Camera

        // Camera for prediction line.
        var primaryHudCamera = await ThreeOrthographicCamera.CreateAsync(
            three: Three,
            left: OrthographicFrustumSize * wToHRatio / -2,
            right: OrthographicFrustumSize * wToHRatio / 2,
            top: 1,
            bottom: -1,
            near: 0,
            far: 1000); //far should not less then 100
        PrimaryHudCamera = primaryHudCamera;
        OrthographicCameras.Add(primaryHudCamera);
        //Accepts all Layers
        await LayerManager.Set(primaryHudCamera, (Layer[])Enum.GetValues(typeof(Layer)));

        #endregion

        #endregion
        #region Perspective 2D Camera

        // Is created with the same settings as the primary perspective camera but is not added to
        // any scene here, and it is given every Layer value.
        ThreePerspectiveCamera perspective2DCamera = await ThreePerspectiveCamera.CreateAsync(
            Three, 90, wToHRatio, CameraNear, CameraFar);
        Perspective2DCamera = perspective2DCamera;
        PerspectiveCameras.Add(perspective2DCamera);
        await LayerManager.Set(perspective2DCamera, (Layer[])Enum.GetValues(typeof(Layer)));
        #endregion

        #region Secondary Perspective Camera

        ThreePerspectiveCamera globalPerspectiveCamera = await ThreePerspectiveCamera.CreateAsync(
            Three, 90, wToHRatio, CameraNear, CameraFar);
        SecondaryPerspectiveCamera = globalPerspectiveCamera;
        PerspectiveCameras.Add(SecondaryPerspectiveCamera);
        // Is registered only for the Region and FruzyForesight layers.
        await LayerManager.Set(globalPerspectiveCamera, Layer.Region, Layer.FruzyForesight);
        #endregion

        #region Secondary Orthographic Overlay2D cameras

        #region Overlay2DCamera

        var secondaryOverlay2DCamera = await ThreeOrthographicCamera.CreateAsync(
            three: Three,
            left: OrthographicFrustumSize * wToHRatio / -2,
            right: OrthographicFrustumSize * wToHRatio / 2,
            top: 1,
            bottom: -1,
            near: 0,
            far: 1000); //far should not less then 100
        SecondaryOverlay2DCamera = secondaryOverlay2DCamera;
        OrthographicCameras.Add(SecondaryOverlay2DCamera);
        // Is given a wider layer set than the primary overlay camera: Default, Selection, Region
        // and both foresight layers.
        await LayerManager.Set(secondaryOverlay2DCamera,
            Layer.Default,
            Layer.Selection,
            Layer.Region,
            Layer.LidarForesight,
            Layer.FruzyForesight
        );

        #endregion

        #region Overlay2DHudCamera

        var secondaryOverlay2DHudCamera = await ThreeOrthographicCamera.CreateAsync(
            three: Three,
            left: OrthographicFrustumSize * wToHRatio / -2,
            right: OrthographicFrustumSize * wToHRatio / 2,
            top: 1,
            bottom: -1,
            near: 0,
            far: 1000); //far should not less then 100
        SecondaryHudCamera = secondaryOverlay2DHudCamera;
        OrthographicCameras.Add(SecondaryHudCamera);
        await LayerManager.Set(secondaryOverlay2DHudCamera, (Layer[])Enum.GetValues(typeof(Layer)));


        #endregion

        #endregion

        #region Cross Hair Perspective Camera

        // Its 20 degree field of view is much narrower than the 90 degrees of the other
        // perspective cameras, so it shows a magnified view of the point cloud. It is registered
        // for the Default and RenderPointCloudOnTop layers.
        ThreePerspectiveCamera crossHairPerspectiveCamera = await ThreePerspectiveCamera.CreateAsync(Three, 20, wToHRatio, CameraNear, CameraFar);
        PointCloudCrossHairCamera = crossHairPerspectiveCamera;
        PerspectiveCameras.Add(PointCloudCrossHairCamera);
        await LayerManager.Set(crossHairPerspectiveCamera, Layer.Default, Layer.RenderPointCloudOnTop);
        #endregion
    }

}
