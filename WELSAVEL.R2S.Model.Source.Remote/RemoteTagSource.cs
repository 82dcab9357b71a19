/*
 * Implements the tag source by sending each operation to a remote tag web service through a
 * service caller, converting between transfer objects and model tags on the way in and out. Most
 * calls take the project id from the shared project context, while a few take an explicit project
 * id from the caller. Save and create write the server's answer back into the caller's own Tag
 * instance, whereas a single-tag read builds a new Tag bound to the context. Collection reads map
 * each returned item and materialise lists, and the field setters hand back the caller's task
 * without awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using Microsoft.Extensions.DependencyInjection;

namespace WELSAVEL.R2S.Model.Source.Remote
{
    /// <summary>
    /// A web-service based tag source that manipulates a Remote2Site Web Service.
    /// </summary>
    public partial class RemoteTagSource : ITagSource
    {
        /// <summary>
        /// Supplies the project id for most service calls and is passed to every Tag built in
        /// GetTagAsync.
        /// </summary>
        private readonly IProjectContext context;
        /// <summary>
        /// Each method goes through CallAsync with a lambda that picks one ITagService operation,
        /// so the actual invocation happens inside the caller.
        /// </summary>
        private readonly IServiceCaller<ITagService> tagService;
        /// <summary>
        /// Turns a Tag into a DTO for writes, copies DTOs back onto existing Tag objects, and
        /// produces TagChild items.
        /// </summary>
        private readonly TagMapper mapper;
        /// <summary>
        /// Used only by the three hotspot queries to turn hotspot DTOs into TagHotspot models.
        /// </summary>
        private readonly TagHotspotMapper tagHotspotMapper;

        /// <inheritdoc />
        public async Task<Tag> SaveAsync(Tag tag)
        {
            // The DTO sent is built from the tag at call time; the DTO that comes back is the
            // server's version of the saved tag.
            var savedTagDto = await tagService.CallAsync(
                service =>
                    service.SaveTag(mapper.ToDto(tag)));
            // Copying onto the same instance means the caller's reference reflects server-side
            // values, and that same object is returned.
            mapper.CopyToModelItem(savedTagDto, tag);
            return tag;
        }

        /// <inheritdoc />
        public async Task<Tag> CreateAsync(Tag tag)
        {
            // Creation yields only the new id, so a second call is needed to fetch the full tag;
            // that fetch uses the context's project id, not the tag's own.
            var tagId = await tagService.CallAsync(service => service.CreateTag(mapper.ToDto(tag)));

            // Get the new tag from the web service
            var createdTagDto = await tagService.CallAsync(service => service.GetTag(context.ProjectId, tagId));
            // Overwrites fields on the passed-in tag rather than creating a new one.
            mapper.CopyToModelItem(createdTagDto, tag);

            // Copy to the tag to the calling code.
            return tag;
        }

        /// <inheritdoc />
        public async Task DeleteAsync(Tag tag)
        {
            // A tag lacking either id makes no service call and completes without error.
            if (tag.TagId.HasValue && tag.ProjectId.HasValue)
            {
                await tagService.CallAsync(service => service.DeleteTag(tag.ProjectId.Value, tag.TagId.Value));
            }
        }

        /// <inheritdoc />
        public async Task<byte[]> GetExcelReportAsync(TagFilterParameters filterParameters)
        {
            // The report comes back as raw bytes exactly as the service delivers them.
            return await tagService.CallAsync(service => service.GetExcelReport(context.ProjectId, filterParameters));
        }

        /// <inheritdoc />
        public async Task<OffsetCollection<Tag>> GetFilteredTagsAsync(TagFilterParameters filterParameters,
            CancellationToken cancellationToken = default)
        {
            // This and GetUnpagedTagIdsAsync are the only methods that pass a cancellation token
            // to the caller.
            var tags =
                await tagService.CallAsync(service => service.GetFilteredTags(context.ProjectId, filterParameters),
                                       cancellationToken);
            // Keeps the offset paging shape and maps each DTO to a model tag through
            // TagDtoToModelItem.
            return tags.ToOffsetCollection().Transform(TagDtoToModelItem);
        }

        /// <inheritdoc />
        public async Task<IList<TagId>> GetUnpagedTagIdsAsync(ProjectId projectId, TagFilterParameters filterParameters,
            CancellationToken cancellationToken = default)
        {
            // Uses the supplied project id instead of the context's, and returns the ids without
            // mapping.
            return
                await tagService.CallAsync(service => service.GetUnpagedTagIds(projectId, filterParameters),
                                       cancellationToken);
        }

        /// <inheritdoc />
        public async Task<int> GetTagCountAsync()
        {
            return await tagService.CallAsync(service => service.GetTagCount(context.ProjectId));
        }

        /// <inheritdoc />
        public async Task<IList<Tag>> GetTagsAsync()
        {
            // Passing null for both filter and dataset type requests tags without paging, sorting
            // or filtering parameters; only the Items are mapped.
            var tags = await tagService.CallAsync(service => service.GetTags(context.ProjectId, null, null));
            return tags.Items.Select(TagDtoToModelItem).ToList();
        }

        /// <inheritdoc />
        public async Task<PagedCollection<Tag>> GetTagsWithParametersAsync(PageSortFilterParameters filterParameters,
            DatasetType? datasetType = null)
        {
            // A null dataset type is forwarded unchanged; the paged shape is kept while each item
            // is mapped.
            var tags = await tagService.CallAsync(service => service.GetTags(context.ProjectId, filterParameters, datasetType));
            return tags.ToPagedCollection().Transform(TagDtoToModelItem);
        }

        /// <inheritdoc />
        public async Task<PagedCollection<MetadataAutocompleteSuggestionDto<string>>> FindAllOptionsForMetadataIdsAsync(
            IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds, PageSortFilterParameters parameters)
        {
            var options =
                await tagService.CallAsync(service => service.FindAllOptionsForMetadataIds(context.ProjectId,
                                               tagDatasetMetadataSchemaIds, parameters));
            // The suggestions stay as DTOs; only the container is converted to a paged collection.
            return options.ToPagedCollection();
        }

        /// <inheritdoc />
        public async Task<IEnumerable<TagChild>> GetTagsForDatasetAsync(ProjectId projectId,
            TagDatasetId datasetId, TagId? parentTagId)
        {
            var tags = await tagService.CallAsync(service => service.GetTagsForDataset(projectId, datasetId, parentTagId));
            // ToList runs the mapping immediately instead of leaving a lazy sequence tied to the
            // DTO list.
            return tags.Items.Select(dto => mapper.ToTagChild(dto)).ToList();
        }

        /// <inheritdoc />
        public async Task<IEnumerable<TagHotspot>> GetTagsForAssetAsync(ProjectId projectId, AssetId assetId, double hotspotRadius)
        {
            // Only an exact zero radius skips the service call and yields an empty result; a
            // negative or very small non-zero radius is still sent.
            if (hotspotRadius == 0)
            {
                return Enumerable.Empty<TagHotspot>();
            }

            var tags =
                await tagService.CallAsync(service => service.GetTagsForAsset(projectId, assetId, hotspotRadius));

            return tags.Items.Select(dto => tagHotspotMapper.ToModelItem(dto)).ToList();
        }

        /// <inheritdoc />
        public async Task<IEnumerable<TagHotspot>> GetTagsForPositionAsync(Vector3D position, double hotspotRadius)
        {
            // Same zero-radius short circuit as the asset query, but the project id comes from the
            // context.
            if (hotspotRadius == 0)
            {
                return Enumerable.Empty<TagHotspot>();
            }

            var tags =
                await tagService.CallAsync(service => service.GetTagsForPosition(context.ProjectId, position, hotspotRadius));

            return tags.Items.Select(dto => tagHotspotMapper.ToModelItem(dto)).ToList();
        }

        /// <inheritdoc />
        public async Task<IEnumerable<TagHotspot>> Get2DTagsForAssetAsync(ProjectId projectId, AssetId assetId)
        {
            // There is no radius here, so the service is always called.
            var tags =
                await tagService.CallAsync(service => service.Get2DTagsForAsset(projectId, assetId));

            return tags.Items.Select(dto => tagHotspotMapper.ToModelItem(dto)).ToList();
        }

        /// <inheritdoc />
        public async Task<Tag> GetTagAsync(TagId tagId)
        {
            var tag = await tagService.CallAsync(service => service.GetTag(context.ProjectId, tagId));

            // A null answer from the service is passed on as null rather than raised as an error.
            if (tag == null)
            {
                return null;
            }

            // Unlike SaveAsync and CreateAsync, this builds a fresh Tag bound to the current
            // context.
            var model = new Tag(context);
            mapper.CopyToModelItem(tag, model);
            return model;
        }

        /// <inheritdoc />
        public async Task<string> GetTagNameAsync(TagId tagId)
        {
            // Only the tag id is sent; no project id is included.
            return await tagService.CallAsync(service => service.GetTagName(tagId));
        }
        
        /// <inheritdoc />
        public Task SetNameAsync(TagId tagId, string name)
        {
            // Returning the caller's task directly means any failure appears when the caller
            // awaits it.
            return tagService.CallAsync(service => service.SetName(context.ProjectId, tagId, name));
        }
        
        /// <inheritdoc />
        public Task SetPositionAsync(TagId tagId, Vector3D position)
        {
            // The model vector is wrapped in a Vector3Dto before sending.
            return tagService.CallAsync(service => service.SetPosition(context.ProjectId, tagId, new Vector3Dto(position)));
        }

        /// <inheritdoc />
        public Task RemovePositionAsync(TagId tagId)
        {
            return tagService.CallAsync(service => service.RemovePosition(context.ProjectId, tagId));
        }

        /// <inheritdoc />
        public Task SetDescriptionAsync(TagId tagId, string description)
        {
            return tagService.CallAsync(service => service.SetDescription(context.ProjectId, tagId, description));
        }

        /// <inheritdoc />
        public Task SetBooleanMetadataAsync(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId,
            TagMetadataId? tagMetadataId, bool? booleanValue)
        {
            // The typed metadata setters share one shape: the nullable schema id, metadata id and
            // value are forwarded unchanged, with the context's project id added.
            return tagService.CallAsync(
                service => service.SetBooleanMetadata(context.ProjectId, tagId, tagDatasetMetadataSchemaId,
                    tagMetadataId, booleanValue));
        }

        /// <inheritdoc />
        public Task SetStringMetadataAsync(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId,
            TagMetadataId? tagMetadataId, string stringValue)
        {
            return tagService.CallAsync(
                service => service.SetStringMetadata(context.ProjectId, tagId, tagDatasetMetadataSchemaId,
                    tagMetadataId, stringValue));
        }

        /// <inheritdoc />
        public Task SetIntegerMetadataAsync(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId,
            TagMetadataId? tagMetadataId, int? integerValue)
        {
            return tagService.CallAsync(
                service => service.SetIntegerMetadata(context.ProjectId, tagId, tagDatasetMetadataSchemaId,
                    tagMetadataId, integerValue));
        }

        /// <inheritdoc />
        public Task SetDecimalMetadataAsync(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId,
            TagMetadataId? tagMetadataId, double? doubleValue)
        {
            return tagService.CallAsync(
                service => service.SetDecimalMetadata(context.ProjectId, tagId, tagDatasetMetadataSchemaId,
                    tagMetadataId, doubleValue));
        }

        /// <inheritdoc />
        public Task SetDateTimeMetadataAsync(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId,
            TagMetadataId? tagMetadataId, DateTime? dateTimeValue)
        {
            return tagService.CallAsync(
                service => service.SetDateTimeMetadata(context.ProjectId, tagId, tagDatasetMetadataSchemaId,
                    tagMetadataId, dateTimeValue));
        }

        /// <inheritdoc />
        public Task SetListMetadataAsync(TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId,
            TagMetadataId? tagMetadataId, IList<TagDatasetMetadataSchemaListOptionId> listValue)
        {
            // The option ids are sent as given, with no copying or validation here.
            return tagService.CallAsync(
                service => service.SetListMetadata(context.ProjectId, tagId, tagDatasetMetadataSchemaId,
                    tagMetadataId, listValue));
        }
    }
}
