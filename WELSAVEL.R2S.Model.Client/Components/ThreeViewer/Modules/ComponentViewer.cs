/*
 * Keeps a project's 3D component models in a ThreeViewer scene in step with a cached list of
 * component records. The record list is fetched from the component source once and kept.
 * ReloadComponents starts an FBX or GLTF load for each requested id that is neither drawn nor
 * already loading, and marks it in loadingComponentIds. When a loader hands back its scene, the
 * callback places it, wraps it in a ModelDrawable, adds it to the scene and the drawable map,
 * clears the loading mark and raises ComponentLoaded. A one-slot semaphore serialises the cache
 * fill, that callback and the clear methods, which all touch the shared maps.
 */
using WELSAVEL.R2S.Core.Client.Utility;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using System.Runtime.CompilerServices;
using System.Text.Json;
using ThreeCS.Loaders;
using ThreeCS.Math;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules
{
    public class ComponentViewer
    {
        private readonly Uri baseUri;
        private readonly ThreeViewer viewer;
        private readonly IComponentSource componentSource;
        private readonly AccessTokenWrapper accessTokenWrapper;
        /// <summary>
        /// One-slot lock; the loop in ReloadComponents runs without it, and the load callback takes
        /// it on its own.
        /// </summary>
        private readonly SemaphoreSlim semaphore;

        /// <summary>
        /// Null until the first successful fetch and never reset in this class, so the source is
        /// queried once per instance.
        /// </summary>
        private Dictionary<ComponentId, Component>? cachedComponents;
        /// <summary>
        /// Ids whose load has started but whose callback has not finished; used to skip duplicate
        /// loads and to answer LoadingComponentsForComponentIds.
        /// </summary>
        private HashSet<ComponentId> loadingComponentIds;
        /// <summary>
        /// Holds an entry only after its model has been added to the scene.
        /// </summary>
        private Dictionary<ComponentId, ModelDrawable> modelDrawables;

        public ComponentViewer(ThreeViewer viewer, IComponentSource componentSource, Uri baseUri, AccessTokenWrapper accessTokenWrapper)
        {
            this.viewer = viewer;
            this.componentSource = componentSource;
            this.baseUri = baseUri;
            this.accessTokenWrapper = accessTokenWrapper;
            this.semaphore = new SemaphoreSlim(1, 1);
            this.loadingComponentIds = new HashSet<ComponentId>();
            this.modelDrawables = new Dictionary<ComponentId, ModelDrawable>();
        }


        public event EventHandler<ComponentLoadedEventArgs> ComponentLoaded;

        public bool SuspendLoading { get; set; } = false;
        public bool HaveComponentsBeenCached => cachedComponents != null;
        public bool HaveComponentsBeenDrawn => modelDrawables.Count > 0;

        public Dictionary<ComponentId, Component>? CachedComponents => cachedComponents;
        public Dictionary<ComponentId, ModelDrawable> ModelDrawables => modelDrawables;

        public ModelDrawable HoveredComponent { get; set; }


        /// <summary>
        /// Forces a render, re-enables interaction and makes sure the component list is cached; it
        /// draws no models itself.
        /// </summary>
        public async Task Refresh()
        {
            if (viewer.IsDisposed)
                return;

            viewer.RenderState = RenderState.Force;
            viewer.PreventInteraction = false;

            await GetAndCacheProjectComponents();
        }

        public async Task ReloadComponents(HashSet<ComponentId> componentIds)
        {
            if (viewer.IsDisposed || SuspendLoading)
                return;

            // Without this feature flag the call returns before fetching anything.
            if (!viewer.Features.HasFlag("3d-model-mvp"))
                return;

            await GetAndCacheProjectComponents();

            // Checked again because the viewer can be disposed while the fetch was awaited.
            if (viewer.IsDisposed)
                return;

            foreach (var component in cachedComponents.Where(item => componentIds.Contains(item.Value.ComponentId.Value)))
            {
                // HashSet.Add returns false for an id already loading, so ids in flight or already
                // drawn are skipped; requested ids missing from the cache never reach this loop.
                if (modelDrawables.ContainsKey(component.Key) || !loadingComponentIds.Add(component.Key))
                    continue;
                try
                {
                    await LoadComponent(component.Value);
                }
                catch
                {
                    // Drops the loading mark so a later call can retry, then rethrows, which stops
                    // the remaining ids of this call.
                    loadingComponentIds.Remove(component.Key);
                    throw;
                }
            }
        }

        public async Task ClearComponents()
        {
            await semaphore.WaitAsync();
            try
            {
                // Rendering stays suspended after clearing until something such as Refresh sets it
                // again.
                viewer.RenderState = RenderState.Suspend;

                foreach (var component in modelDrawables)
                {
                    // Without a scene nothing is removed from it, yet the map is still emptied
                    // below.
                    if (viewer?.Scene == null || viewer.Scene.ImageScene == null)
                        continue;

                    await viewer.Scene.Remove(component.Value, viewer.Scene.ImageScene);
                }

                modelDrawables.Clear();
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task ClearComponent(ComponentId componentId)
        {
            await semaphore.WaitAsync();
            try
            {
                if (!modelDrawables.ContainsKey(componentId))
                    return;

                if (viewer?.Scene == null || viewer.Scene.ImageScene == null)
                    return;

                await viewer.Scene.Remove(modelDrawables[componentId], viewer.Scene.ImageScene);

                modelDrawables.Remove(componentId);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public bool LoadingComponentsForComponentIds(IEnumerable<ComponentId> componentIds)
        {
            // True when any given id is still loading, e.g. ids A and B with only A loading gives
            // true.
            return componentIds.Intersect(loadingComponentIds).Count() > 0;
        }


        /* ────────────────────────────────────────────────────────────────────────────────────── *
		 * 
		 * Private 
		 * 
		 * ────────────────────────────────────────────────────────────────────────────────────── */

        internal async Task GetAndCacheProjectComponents()
        {
            await semaphore.WaitAsync();
            try
            {
                // Records without a ComponentId are dropped; ToDictionary throws if two records
                // share an id.
                if (cachedComponents == null)
                    cachedComponents = (await componentSource.GetComponents(true)).Where(item => item.ComponentId.HasValue).ToDictionary(item => item.ComponentId!.Value);
            }
            finally
            {
                semaphore.Release();
            }
        }


        /// <summary>
        /// Loads a component to the viewer.  Handles the different file types FBX and GLTF.
        /// </summary>
        /// <param name="component"></param>
        private async Task LoadComponent(Component component)
        {
            // Relies on baseUri ending in a slash; the last segment is Path, or FileName when Path
            // is null, so Path null and FileName pump.fbx ends in file/pump.fbx.
            var path = $"{baseUri}api/model/projects/{viewer.Project.ResourceId}/components/file/{component.Path ?? component.FileName}";
            var progress = new ModelLoaderProgress(ConfigureComponent);

            if (component.Format == ComponentFormat.Fbx)
            {
                var loader = await FBXLoader.CreateAsync(viewer.Three);
                await loader.LoadAsync(viewer.R2SViewerInterop.Reference, path, accessTokenWrapper.Value, progress);
            }
            else if (component.Format == ComponentFormat.Gltf)
            {
                var loader = await GLTFLoader.CreateAsync(viewer.Three);
                await loader.LoadAsync(viewer.R2SViewerInterop.Reference, path, accessTokenWrapper.Value, progress);
            }
            else
                throw new ArgumentException("Unexpected component format: " + component.Format.ToString());

            // Passed to the loaders as their progress callback; being async void, its exceptions
            // do not reach LoadComponent's caller.
            async void ConfigureComponent(ThreeCS.Scene scene, string componentJson)
            {
                // Returning here leaves the id in loadingComponentIds and raises no event.
                if (scene == null)
                    return;

                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                var reloadedModel = JsonSerializer.Deserialize<ComponentItem>(componentJson, options); // We reserialize this data in the plugin, so we need to do this here.

                component.Uuid = reloadedModel.Uuid;
                component.Items = reloadedModel.Items;

                await semaphore.WaitAsync();

                try
                {
                    await scene.SetRotation(component.Orientation.Value.X, component.Orientation.Value.Y, component.Orientation.Value.Z, RotationOrder.XYZ.ToString());
                    scene.SetPosition(component.Position.Value.X, component.Position.Value.Y, component.Position.Value.Z);
                    await scene.SetScale(component.Scale.Value.X, component.Scale.Value.Y, component.Scale.Value.Z);

                    var modelDrawable = new ModelDrawable(scene, component.ComponentId, Layer.Z1, component.Uuid);
                    // Puts the scene on the same Z1 layer the drawable was created with.
                    scene.Layers.Set((int)Layer.Z1);

                    await viewer.Scene.Add(modelDrawable, viewer.Scene.ImageScene);

                    // Dictionary.Add throws for an id already present; the finally below still
                    // clears the loading mark and raises the event.
                    modelDrawables.Add(component.ComponentId.Value, modelDrawable);
                }
                finally
                {
                    loadingComponentIds.Remove(component.ComponentId.Value);

                    semaphore.Release();

                    // Raised after the lock is released, and also when placement failed.
                    ComponentLoaded?.Invoke(this, new ComponentLoadedEventArgs(component));
                }

            }
        }

        /// <summary>
        /// Gets the project's components ready to be shown.
        /// </summary>
        public Task Focus() => Refresh();

        /// <summary>
        /// Removes the drawn models but keeps the cached list, so a later Focus does not fetch
        /// again.
        /// </summary>
        public Task Unfocus() => ClearComponents();

        /// <summary>
        /// Loads and shows the given components of the project.
        /// </summary>
        /// <summary>
        /// Removes one component's model from the scene (the older name of <see cref="ClearComponent"/>).
        /// </summary>
        public Task UnloadComponent(ComponentId componentId) => ClearComponent(componentId);

        /// <summary>
        /// Same as ReloadComponents, including its feature-flag and SuspendLoading checks.
        /// </summary>
        public Task LoadComponentsFromProject(HashSet<ComponentId> componentIds) => ReloadComponents(componentIds);
}
}
