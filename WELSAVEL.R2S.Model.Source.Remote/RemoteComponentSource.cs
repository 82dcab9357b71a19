/*
 * Loads a project's components, the component file settings and the component bounding boxes from
 * the remote component service, and deletes components there. Every call goes through the shared
 * componentServiceCaller. Each returned DTO is turned into a model object: a Component or
 * ComponentFileSettings is created first and then filled in place by the shared ComponentMapper.
 * Bounding boxes are built inline instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteComponentSource : IComponentSource
{
    private readonly IProjectContext projectContext;
    private readonly IServiceCaller<IComponentService> componentServiceCaller;
    private readonly ComponentMapper mapper;

    public async Task<IList<Component>> GetByProjectIdAsync(ProjectId projectId)
    {
        // The service is asked for the passed projectId, not the context's project. Each returned
        // DTO becomes exactly one new Component, so an empty service result gives an empty list.
        IList<ComponentDto> componentsDtos = await componentServiceCaller.CallAsync(service => service.GetByProjectId(projectId));

        var components = new List<Component>();
        foreach (var componentsDto in componentsDtos)
        {
            // Each component is created bound to the shared project context before the mapper
            // copies the DTO's values onto it.
            var component = new Component(projectContext);
            mapper.CopyToModelItem(componentsDto, component);
            components.Add(component);
        }

        return components;
    }

    public async Task<IEnumerable<Component>> GetPublishedComponentsAsync(bool excludeImportedComponents)
    {
        // Unlike GetByProjectIdAsync, the project comes from the context, and the same service
        // call is reused before any filtering.
        IList<ComponentDto> preFilteredComponentDto = await componentServiceCaller.CallAsync(service => service.GetByProjectId(projectContext.ProjectId));

        // A DTO counts as imported when its PlaceholderReportComponentId is non-null; for example,
        // three DTOs of which one has that id set yield two components.
        if (excludeImportedComponents)
        {
            // ToList materialises the filtered sequence so it can go back into the IList variable.
            preFilteredComponentDto = preFilteredComponentDto
                .Where(c => c.PlaceholderReportComponentId == null)
                .ToList();
        }

        var components = new List<Component>();
        foreach (var componentDto in preFilteredComponentDto)
        {
            var component = new Component(projectContext);
            mapper.CopyToModelItem(componentDto, component);
            components.Add(component);
        }

        return components;
    }

    public async Task<ComponentFileSettings> GetSettingsAsync()
    {
        var settingsDto = await componentServiceCaller.CallAsync(service => service.GetSettings());
        var settings = new ComponentFileSettings();
        mapper.CopyToModelItemSettings(settingsDto, settings);
        return settings;
    }

    public async Task DeleteAsync(ComponentId componentId)
    {
        // Deletion is scoped to the context's current project plus the given component id.
        await componentServiceCaller.CallAsync(c => c.DeleteComponent(projectContext.ProjectId, componentId));
    }

    public async Task<List<BoundingBox>> GetComponentBoundingBoxesAsync(Project project)
    {
        var items = await componentServiceCaller.CallAsync(service => service.GetComponentBoundingBoxes(project.ProjectId));
        // The component id and the four coordinates are copied unchanged into a BoundingBox tied
        // to the passed project. The type is a plain enum cast, which does not check that the
        // numeric value is defined.
        return items.Select(componentBoundingBoxDto => new BoundingBox(project)
        {
            ComponentId = componentBoundingBoxDto.ComponentId,
            XMin = componentBoundingBoxDto.XMin,
            YMin = componentBoundingBoxDto.YMin,
            XMax = componentBoundingBoxDto.XMax,
            YMax = componentBoundingBoxDto.YMax,
            BoundingBoxType = (BoundingBoxType)componentBoundingBoxDto.BoundingBoxType
        }).ToList();
    }
}
