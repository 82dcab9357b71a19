/*
 * Bridges the model's metadata filter preset operations to a remote web service. Each method hands
 * a lambda to the service caller, which runs it against the service and awaits the result. List
 * queries are scoped by the project id held in the shared context, while single-preset operations
 * pass the preset id. Transfer objects coming back are turned into model items through the mapper,
 * and each returned preset is a fresh instance bound to the same context.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Codify.Common.WebServices;

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteMetadataFilterPresetSource : IMetadataFilterPresetSource
{
    private readonly IProjectContext context;
    private readonly IServiceCaller<IMetadataFilterPresetService> metadataFilterPresetService;
    private readonly MetadataFilterPresetMapper mapper;

    public async Task<IList<MetadataFilterPresetName>> GetMetadataFilterPresetNamesAsync()
    {
        // The project id is read from the context inside the lambda, so the context decides which
        // project's names are fetched.
        var dtos = await this.metadataFilterPresetService.CallAsync(service => service.GetMetadataFilterPresetNames(this.context.ProjectId));

        // ToList materializes the mapped names, so the caller gets a finished list rather than a
        // deferred query over the transfer objects.
        return dtos.Select(this.FromDtoToMetadataFilterPresetName).ToList();
    }

    public async Task<IList<MetadataFilterSearch>> GetAllMetadataFilterPresetsAsync()
    {
        var dtos = await this.metadataFilterPresetService.CallAsync(service => service.GetAllMetadataFilterPresets(this.context.ProjectId));

        return dtos.Select(this.FromDtoToMetadataFilterSearch)
                   .ToList();
    }

    public async Task<MetadataFilterPreset> GetMetadataFilterPresetAsync(MetadataFilterPresetId metadataFilterPresetId)
    {
        var dto = await this.metadataFilterPresetService.CallAsync(service => service.GetMetadataFilterPreset(metadataFilterPresetId));

        // The preset is bound to this source's context before the mapper copies the fetched values
        // into it.
        var item = new MetadataFilterPreset(this.context);

        this.mapper.CopyToModelItem(dto, item);

        return item;
    }

    public async Task SaveMetadataFilterPresetSummaryAsync(MetadataFilterPresetId metadataFilterPresetId, string? name, string? description)
    {
        // Only the id, name and description are sent, and either text value may be null.
        await this.metadataFilterPresetService.CallAsync(service => service.SaveMetadataFilterPresetSummary(metadataFilterPresetId,
                                                                                           name,
                                                                                           description)
        );
    }

    public async Task<MetadataFilterPreset> SaveMetadataFilterPresetAsync(MetadataFilterPreset metadataFilterPreset)
    {
        // The result is a new preset built from the service's response, not the object passed in,
        // so callers need the return value to see what came back.
        var dto = await this.metadataFilterPresetService.CallAsync(service => service.SaveMetadataFilterPreset(this.mapper.ToDto(metadataFilterPreset)));

        var item = new MetadataFilterPreset(this.context);

        this.mapper.CopyToModelItem(dto, item);

        return item;
    }

    public async Task<MetadataFilterPreset> CreateMetadataFilterPresetAsync(MetadataFilterPreset metadataFilterPreset)
    {
        var dto = await this.metadataFilterPresetService.CallAsync(service => service.CreateMetadataFilterPreset(this.mapper.ToDto(metadataFilterPreset)));

        var item = new MetadataFilterPreset(this.context);

        this.mapper.CopyToModelItem(dto, item);

        return item;
    }

    public async Task DeleteMetadataFilterPresetAsync(MetadataFilterPresetId metadataFilterPresetId)
    {
        await this.metadataFilterPresetService.CallAsync(service => service.DeleteMetadataFilterPreset(metadataFilterPresetId));
    }
}
