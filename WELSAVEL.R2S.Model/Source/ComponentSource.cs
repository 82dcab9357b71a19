using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// Project binds this source to itself and calls GetComponentBoundingBoxes when refreshing its
/// cached bounding box. There a null list is treated as empty, and null boxes or boxes without
/// defined coordinates are skipped.
/// </summary>
public  interface IComponentSource
{
    /// <summary>
    /// Get components, possibly excludingFileImport-sourced ones
    /// </summary>
    /// <param name="excludeImportedComponents"></param>
    /// <returns></returns>
    Task<IEnumerable<Component>> GetComponents(bool excludeImportedComponents);

    /// <summary>
    /// Get bounding boxes for displayable components in project coordinate space
    /// </summary>
    /// <param name="project"></param>
    /// <returns></returns>
    Task<List<BoundingBox>> GetComponentBoundingBoxes(Project project);

    /// <summary>
    /// Delete transform components, and related local components
    /// </summary>
    /// <param name="componentId"></param>
    /// <returns></returns>
    Task DeleteComponent(ComponentId componentId);

    /// <summary>
    /// Get Components for the specific project
    /// </summary>
    /// <param name="projectId"></param>
    /// <returns></returns>
    Task<IList<Component>> GetByProjectId(ProjectId projectId);

    /// <summary>
    /// Get Component File Settings for current study
    /// </summary>
    /// <returns></returns>
    Task<ComponentFileSettings> GetSettings();
}
