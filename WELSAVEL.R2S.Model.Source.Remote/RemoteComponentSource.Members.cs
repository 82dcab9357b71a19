/*
 * Reads and deletes a project's components through an IComponentService caller. One
 * ComponentMapper is built at construction to turn service results into Component models. Every
 * public member forwards its arguments unchanged to an async helper.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteComponentSource
{
    public RemoteComponentSource(IProjectContext projectContext, IServiceCaller<IComponentService> componentServiceCaller)
    {
        this.projectContext = projectContext;
        this.componentServiceCaller = componentServiceCaller;
        mapper = new ComponentMapper();
    }

    public Task<IEnumerable<Component>> GetComponents(bool excludeImportedComponents)
    {
        return GetPublishedComponentsAsync(excludeImportedComponents);
    }

    /// <summary>
    /// Takes the Project as an argument rather than reading it from the stored projectContext.
    /// GetByProjectId does the same with a ProjectId.
    /// </summary>
    public Task<List<BoundingBox>> GetComponentBoundingBoxes(Project project)
    {
        return GetComponentBoundingBoxesAsync(project);
    }

    public Task DeleteComponent(ComponentId componentId)
    {
        return DeleteAsync(componentId);
    }

    public Task<IList<Component>> GetByProjectId(ProjectId projectId)
    {
        return GetByProjectIdAsync(projectId);
    }

    public Task<ComponentFileSettings> GetSettings()
    {
        return GetSettingsAsync();
    }
}
