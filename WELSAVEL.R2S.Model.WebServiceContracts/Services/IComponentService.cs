/*
 * Declares the asynchronous component operations of the web service: listing a project's
 * components, file settings, loading one for editing, updating, deleting, and their bounding
 * boxes. All calls but GetSettings take a project id.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.WebApi;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IComponentService
{
    Task<IList<ComponentDto>> GetByProjectId(ProjectId projectId);

    Task<ComponentFileSettingsDto> GetSettings();

    Task<ComponentEditDto> GetComponentForEdit(ProjectId projectId, ComponentId componentId);

    Task UpdateComponent(ProjectId projectId, ComponentEditDto component);

    Task DeleteComponent(ProjectId projectId, ComponentId componentId);

    Task<IList<ComponentBoundingBoxDto>> GetComponentBoundingBoxes(ProjectId projectId);
}
