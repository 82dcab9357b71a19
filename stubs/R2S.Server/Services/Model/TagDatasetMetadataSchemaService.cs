// Stand-in for the R2S backend: the metadata fields (schemas) of tag datasets, with the options of list fields.
using Codify.Common.WebServices;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.TagDatasets;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class TagDatasetMetadataSchemaService(ModelStore store) : ITagDatasetMetadataSchemaService
{
    public Task<IList<TagDatasetMetadataSchemaDto>> GetTagDatasetMetadataSchemas(TagDatasetId tagDatasetId)
    {
        lock (store)
        {
            IList<TagDatasetMetadataSchemaDto> schemas = GetDataset(tagDatasetId).Schemas
                .OrderBy(schema => schema.SortOrder)
                .Select(Describe)
                .ToList();
            return Task.FromResult(schemas);
        }
    }

    public Task<IList<TagDatasetMetadataSchemaListOptionDto>> GetTagDatasetMetadataSchemaListOptions(IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds)
    {
        lock (store)
        {
            IList<TagDatasetMetadataSchemaListOptionDto> options = tagDatasetMetadataSchemaIds
                .Select(store.FindSchema)
                .Where(schema => schema != null)
                .SelectMany(schema => Describe(schema).ListOptions ?? [])
                .ToList();
            return Task.FromResult(options);
        }
    }

    /// <summary>
    /// Gets the metadata fields of the datasets, one per name and type, each with the ids of the fields of that name and
    /// type in every dataset.
    /// </summary>
    public Task<IList<TagDatasetMetadataFilterDto>> GetSchemasForTagDatasetIds(IList<TagDatasetId> tagDatasetIds)
    {
        lock (store)
        {
            IList<TagDatasetMetadataFilterDto> filters = store.TagDatasets
                .Where(dataset => tagDatasetIds.Contains(dataset.TagDatasetId))
                .SelectMany(dataset => dataset.Schemas)
                .GroupBy(schema => (Name: schema.Name.Trim().ToLowerInvariant(), schema.MetadataType))
                .Select(group => new TagDatasetMetadataFilterDto
                {
                    Name = group.First().Name,
                    MetadataType = group.Key.MetadataType,
                    TagDatasetMetadataSchemaIds = group.Select(schema => schema.TagDatasetMetadataSchemaId!.Value).ToList(),
                })
                .OrderBy(filter => filter.Name, StringComparer.OrdinalIgnoreCase)
                .ToList();
            return Task.FromResult(filters);
        }
    }

    public Task<TagDatasetMetadataSchemaDto> CreateTagDatasetMetadataSchema(TagDatasetMetadataSchemaDto tagDatasetMetadataSchema)
    {
        lock (store)
        {
            TagDatasetRecord dataset = GetDataset(tagDatasetMetadataSchema.TagDatasetId);
            Validate(dataset, tagDatasetMetadataSchema, null);
            tagDatasetMetadataSchema.TagDatasetMetadataSchemaId = new TagDatasetMetadataSchemaId(store.NewId());
            tagDatasetMetadataSchema.TagDatasetMetadataSchemaResourceId = Guid.NewGuid();
            tagDatasetMetadataSchema.ProjectId = dataset.Dataset.ProjectId;
            tagDatasetMetadataSchema.SortOrder = dataset.Schemas.Select(schema => schema.SortOrder ?? 0).DefaultIfEmpty(0).Max() + 1;
            tagDatasetMetadataSchema.ListOptions = SaveOptions(tagDatasetMetadataSchema.ListOptions, null);
            dataset.Schemas.Add(tagDatasetMetadataSchema);
            return Task.FromResult(Describe(tagDatasetMetadataSchema));
        }
    }

    public Task<TagDatasetMetadataSchemaDto> SaveTagDatasetMetadataSchema(TagDatasetMetadataSchemaDto tagDatasetMetadataSchema)
    {
        lock (store)
        {
            TagDatasetRecord dataset = GetDataset(tagDatasetMetadataSchema.TagDatasetId);
            TagDatasetMetadataSchemaDto stored = GetSchema(dataset, tagDatasetMetadataSchema.TagDatasetMetadataSchemaId);
            Validate(dataset, tagDatasetMetadataSchema, stored);
            if (stored.MetadataType != tagDatasetMetadataSchema.MetadataType && HasValues(stored))
                throw new FaultException($"The type of the field '{stored.Name}' cannot change: tags have values for it.");

            stored.Name = tagDatasetMetadataSchema.Name.Trim();
            stored.MetadataType = tagDatasetMetadataSchema.MetadataType;
            stored.IsMandatory = tagDatasetMetadataSchema.IsMandatory;
            stored.ListOptions = SaveOptions(tagDatasetMetadataSchema.ListOptions, stored);
            return Task.FromResult(Describe(stored));
        }
    }

    public Task DeleteTagDatasetMetadataSchema(TagDatasetMetadataSchemaDto tagDatasetMetadataSchema)
    {
        lock (store)
        {
            TagDatasetRecord dataset = GetDataset(tagDatasetMetadataSchema.TagDatasetId);
            TagDatasetMetadataSchemaDto stored = GetSchema(dataset, tagDatasetMetadataSchema.TagDatasetMetadataSchemaId);
            dataset.Schemas.Remove(stored);
            foreach (TagRecord tag in store.Tags)
                tag.Metadata.RemoveAll(metadata => metadata.TagDatasetMetadataSchemaId == stored.TagDatasetMetadataSchemaId);
        }
        return Task.CompletedTask;
    }

    public Task SaveTagDatasetMetadataSchemaOrder(ProjectId projectId, TagDatasetId tagDatasetId, IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds)
    {
        lock (store)
        {
            TagDatasetRecord dataset = store.GetTagDataset(projectId, tagDatasetId);
            foreach (TagDatasetMetadataSchemaDto schema in dataset.Schemas)
            {
                int index = tagDatasetMetadataSchemaIds.IndexOf(schema.TagDatasetMetadataSchemaId!.Value);
                schema.SortOrder = index < 0 ? tagDatasetMetadataSchemaIds.Count + (schema.SortOrder ?? 0) : index;
            }
        }
        return Task.CompletedTask;
    }

    private TagDatasetRecord GetDataset(TagDatasetId tagDatasetId)
    {
        return store.TagDatasets.SingleOrDefault(dataset => dataset.TagDatasetId == tagDatasetId) ?? ModelStore.NotFound<TagDatasetRecord>("tag dataset");
    }

    private static TagDatasetMetadataSchemaDto GetSchema(TagDatasetRecord dataset, TagDatasetMetadataSchemaId? schemaId)
    {
        return dataset.Schemas.SingleOrDefault(schema => schema.TagDatasetMetadataSchemaId == schemaId) ?? ModelStore.NotFound<TagDatasetMetadataSchemaDto>("metadata field");
    }

    private static void Validate(TagDatasetRecord dataset, TagDatasetMetadataSchemaDto schema, TagDatasetMetadataSchemaDto except)
    {
        if (string.IsNullOrWhiteSpace(schema.Name))
            throw new FaultException("A metadata field needs a name.");
        if (!Enum.TryParse(schema.MetadataType, out MetadataType metadataType) || metadataType == MetadataType.None)
            throw new FaultException($"'{schema.MetadataType}' is not a metadata type.");
        if (dataset.Schemas.Any(other => other != except && string.Equals(other.Name, schema.Name.Trim(), StringComparison.OrdinalIgnoreCase)))
            throw new FaultException($"The tag dataset already has a field named '{schema.Name.Trim()}'.");
        schema.Name = schema.Name.Trim();
    }

    /// <summary>
    /// Gives new list options their ids; an option that tags use cannot be removed.
    /// </summary>
    private IList<TagDatasetMetadataSchemaListOptionDto> SaveOptions(IList<TagDatasetMetadataSchemaListOptionDto> options, TagDatasetMetadataSchemaDto stored)
    {
        List<TagDatasetMetadataSchemaListOptionDto> saved = (options ?? [])
            .Where(option => !string.IsNullOrWhiteSpace(option.Name))
            .Select(option => new TagDatasetMetadataSchemaListOptionDto
            {
                TagDatasetMetadataSchemaListOptionId = option.TagDatasetMetadataSchemaListOptionId ?? new TagDatasetMetadataSchemaListOptionId(store.NewId()),
                Name = option.Name.Trim(),
            })
            .ToList();
        foreach (TagDatasetMetadataSchemaListOptionDto removed in stored?.ListOptions?.Where(old => !saved.Any(option => option.TagDatasetMetadataSchemaListOptionId == old.TagDatasetMetadataSchemaListOptionId)) ?? [])
        {
            if (IsInUse(removed.TagDatasetMetadataSchemaListOptionId!.Value))
                throw new FaultException($"The option '{removed.Name}' is used by tags and cannot be removed.");
        }
        return saved;
    }

    private bool HasValues(TagDatasetMetadataSchemaDto schema)
    {
        return store.Tags.Any(tag => tag.Metadata.Any(metadata => metadata.TagDatasetMetadataSchemaId == schema.TagDatasetMetadataSchemaId));
    }

    private bool IsInUse(TagDatasetMetadataSchemaListOptionId optionId)
    {
        return store.Tags.Any(tag => tag.Metadata.Any(metadata => metadata.ListValue?.Contains(optionId) == true));
    }

    private TagDatasetMetadataSchemaDto Describe(TagDatasetMetadataSchemaDto schema)
    {
        TagDatasetMetadataSchemaDto copy = ModelStore.Copy(schema);
        foreach (TagDatasetMetadataSchemaListOptionDto option in copy.ListOptions ?? [])
            option.IsInUse = IsInUse(option.TagDatasetMetadataSchemaListOptionId!.Value);
        return copy;
    }
}
