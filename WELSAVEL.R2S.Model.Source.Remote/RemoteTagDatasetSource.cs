/*
 * Implements the tag dataset source by calling a remote tag dataset web service through a service
 * caller, and converting between transfer objects and model objects with two mappers. Every call
 * passes the project id from the shared project context, so results are scoped to that project.
 * Reads build new model objects. Saves send a mapped copy and write the service's returned values
 * back into the caller's own instance.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source.Remote
{
    public partial class RemoteTagDatasetSource : ITagDatasetSource
    {
        /// <summary>
        /// Supplies the project id for every service call, and is handed to each new TagDataset and
        /// TagDatasetSettings built by Get and Settings.
        /// </summary>
        private readonly IProjectContext context;
        private readonly IServiceCaller<ITagDatasetService> tagDatasetService;
        /// <summary>
        /// Converts whole datasets and the active dataset names, while settings objects go through
        /// settingsMapper instead.
        /// </summary>
        private readonly TagDatasetMapper mapper;
        private readonly TagDatasetSettingsMapper settingsMapper;
        
        public async Task<TagDataset> Get(TagDatasetId tagDatasetId)
        {
            var dto = await tagDatasetService.CallAsync(service => service.GetTagDataset(context.ProjectId, tagDatasetId));
            // The model is created with the project context first, then filled from the returned
            // transfer object.
            var ret = new TagDataset(context);
            mapper.CopyToModelItem(dto, ret);

            return ret;
        }
        
        public async Task<TagDatasetSettings> Settings(TagDatasetId tagDatasetId)
        {
            var dto = await tagDatasetService.CallAsync(service => service.GetTagDatasetSettings(context.ProjectId, tagDatasetId));
            var ret = new TagDatasetSettings(context);
            settingsMapper.CopyToModelItem(dto, ret);

            return ret;
        }

        public async Task<IList<TagDataset>> GetAll()
        {
            var dtos = await tagDatasetService.CallAsync(service => service.GetTagDatasets(context.ProjectId));

            return dtos.Select(i => mapper.ToModelItem(i)).ToList();
        }

        public async Task<IList<TagDatasetName>> GetAllActive()
        {
            var dtos = await tagDatasetService.CallAsync(service => service.GetAllActive(context.ProjectId));

            return dtos.Select(mapper.ToModelItem).ToList();
        }

        public async Task<TagDataset> Save(TagDataset tagDataset)
        {
            var resultDto = await tagDatasetService.CallAsync(service =>
                service.SaveTagDataset(context.ProjectId, mapper.ToDto(tagDataset)));

            // Copying the result back writes the service's returned values into the caller's
            // object, and the returned reference is the argument itself rather than a new one.
            mapper.CopyToModelItem(resultDto, tagDataset);

            return tagDataset;
        }

        public async Task<TagDatasetSettings> Save(TagDatasetSettings tagDatasetSettings)
        {
            var resultDto = await tagDatasetService.CallAsync(service =>
                service.SaveTagDatasetSettings(context.ProjectId, settingsMapper.ToDto(tagDatasetSettings)));

            settingsMapper.CopyToModelItem(resultDto, tagDatasetSettings);

            return tagDatasetSettings;
        }

        public async Task Delete(TagDataset tagDataset)
        {
            var tagDatasetId = tagDataset.TagDatasetId;
            // A dataset without an id is skipped silently, so deleting one that was never saved
            // makes no service call.
            if (tagDatasetId.HasValue)
            {
                await tagDatasetService.CallAsync(service => service.DeleteTagDataset(context.ProjectId, tagDataset.TagDatasetId.Value));
            }
        }

        public async Task<IList<LookupDto<TagDatasetId>>> GetAllLookups()
        {
            // Lookups come back as transfer objects and are returned without any mapping.
            return await tagDatasetService.CallAsync(service => service.GetAllLookups(context.ProjectId));
        }
    }
}
