// Stand-in for the R2S backend: the 3D components (FBX or glTF models) uploaded to a project, and where each is placed.
using Codify.Common.WebServices;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.WebApi;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class ComponentService(ModelStore store) : IComponentService
{
    public const int MaximumFileSizeInBytes = 256 * 1024 * 1024;

    public static readonly string[] SupportedFileExtensions = [".fbx", ".gltf", ".glb"];

    public Task<IList<ComponentDto>> GetByProjectId(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<ComponentDto> components = store.Components
                .Where(component => component.ProjectId == projectId)
                .OrderBy(component => component.Component.Name, StringComparer.OrdinalIgnoreCase)
                .Select(component => ModelStore.Copy(component.Component))
                .ToList();
            return Task.FromResult(components);
        }
    }

    public Task<ComponentFileSettingsDto> GetSettings()
    {
        return Task.FromResult(new ComponentFileSettingsDto { MaximumFileSizeInBytes = MaximumFileSizeInBytes, SupportedFileExtensions = SupportedFileExtensions.Select(extension => extension.TrimStart('.')).ToArray() });
    }

    public Task<ComponentEditDto> GetComponentForEdit(ProjectId projectId, ComponentId componentId)
    {
        lock (store)
        {
            ComponentDto component = GetComponent(projectId, componentId).Component;
            return Task.FromResult(new ComponentEditDto
            {
                ComponentId = componentId,
                Name = component.Name,
                Position = ModelStore.Copy(component.Position),
                Orientation = ModelStore.Copy(component.Orientation),
                Scale = ModelStore.Copy(component.Scale),
                BoundingBoxMinWorldX = component.BoundingBox?.MinWorldX,
                BoundingBoxMinWorldY = component.BoundingBox?.MinWorldY,
                BoundingBoxMinWorldZ = component.BoundingBox?.MinWorldZ,
                BoundingBoxMaxWorldX = component.BoundingBox?.MaxWorldX,
                BoundingBoxMaxWorldY = component.BoundingBox?.MaxWorldY,
                BoundingBoxMaxWorldZ = component.BoundingBox?.MaxWorldZ,
            });
        }
    }

    public Task UpdateComponent(ProjectId projectId, ComponentEditDto component)
    {
        if (string.IsNullOrWhiteSpace(component.Name))
            throw new FaultException("A component needs a name.");
        lock (store)
        {
            ComponentDto stored = GetComponent(projectId, component.ComponentId).Component;
            stored.Name = component.Name;
            stored.Position = component.Position;
            stored.Orientation = component.Orientation;
            stored.Scale = component.Scale;
            stored.BoundingBox = new BoundingBoxDto
            {
                ComponentId = component.ComponentId,
                MinWorldX = component.BoundingBoxMinWorldX,
                MinWorldY = component.BoundingBoxMinWorldY,
                MinWorldZ = component.BoundingBoxMinWorldZ,
                MaxWorldX = component.BoundingBoxMaxWorldX,
                MaxWorldY = component.BoundingBoxMaxWorldY,
                MaxWorldZ = component.BoundingBoxMaxWorldZ,
            };
        }
        return Task.CompletedTask;
    }

    public Task DeleteComponent(ProjectId projectId, ComponentId componentId)
    {
        lock (store)
        {
            store.Components.Remove(GetComponent(projectId, componentId));
        }
        return Task.CompletedTask;
    }

    public Task<IList<ComponentBoundingBoxDto>> GetComponentBoundingBoxes(ProjectId projectId)
    {
        lock (store)
        {
            store.GetProject(projectId);
            IList<ComponentBoundingBoxDto> boxes = store.Components
                .Where(component => component.ProjectId == projectId && component.Component.BoundingBox != null)
                .Select(component => new ComponentBoundingBoxDto
                {
                    ComponentId = new ComponentId(component.Component.ComponentId!.Value),
                    XMin = component.Component.BoundingBox.MinWorldX,
                    YMin = component.Component.BoundingBox.MinWorldY,
                    XMax = component.Component.BoundingBox.MaxWorldX,
                    YMax = component.Component.BoundingBox.MaxWorldY,
                })
                .ToList();
            return Task.FromResult(boxes);
        }
    }

    private ComponentRecord GetComponent(ProjectId projectId, ComponentId componentId)
    {
        return store.Components.SingleOrDefault(component => component.ProjectId == projectId && component.Component.ComponentId == componentId.Value)
            ?? ModelStore.NotFound<ComponentRecord>("component");
    }
}
