/*
 * Fills models for tag dataset metadata fields, their list options and the filter details built
 * from them, each from its DTO. Each CopyToModelItem overload fills the object passed in and
 * returns it, which lets the schema overload build every list option inline inside a LINQ Select.
 */
using System.Linq;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.TagDatasets;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Metadata;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps the metadata fields (schemas) of tag datasets, their list options, and the metadata filters made from them.
/// </summary>
public class TagDatasetMetadataSchemaMapper
{
    /// <summary>
    /// Given to each list option that the schema copy creates.
    /// </summary>
    private readonly IProjectContext context;

    public TagDatasetMetadataSchemaMapper(IProjectContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// The mappers this mapper works with.
    /// </summary>
    public ModelMappers Mappers { get; } = new ModelMappers();

    public TagDatasetMetadataSchema CopyToModelItem(TagDatasetMetadataSchema schema, TagDatasetMetadataSchemaDto dto)
    {
        schema.TagDatasetMetadataSchemaId = dto.TagDatasetMetadataSchemaId;
        schema.ResourceId = dto.TagDatasetMetadataSchemaResourceId;
        schema.TagDatasetId = dto.TagDatasetId;
        schema.ProjectId = dto.ProjectId;
        schema.Name = dto.Name;
        // The type arrives as text; Enum.TryParse is case sensitive and accepts a member name or a
        // number, so "Integer" gives MetadataType.Integer while an unknown name or null gives
        // MetadataType.None.
        schema.MetadataType = System.Enum.TryParse(dto.MetadataType, out MetadataType metadataType) ? metadataType : MetadataType.None;
        schema.IsMandatory = dto.IsMandatory;
        // A null options list stays null rather than becoming empty; each option is a new object
        // filled by the overload below.
        schema.ListOptions = dto.ListOptions?
            .Select(option => CopyToModelItem(new TagDatasetMetadataSchemaListOption(context), option))
            .ToList();
        return schema;
    }

    public TagDatasetMetadataSchemaListOption CopyToModelItem(TagDatasetMetadataSchemaListOption option, TagDatasetMetadataSchemaListOptionDto dto)
    {
        option.TagDatasetMetadataSchemaListOptionId = dto.TagDatasetMetadataSchemaListOptionId;
        option.Name = dto.Name;
        option.IsInUse = dto.IsInUse;
        return option;
    }

    public TagDatasetMetadataFilterDetail CopyToModelItem(TagDatasetMetadataFilterDetail detail, TagDatasetMetadataFilterDto dto)
    {
        detail.Name = dto.Name;
        // Parsed the same way as the schema's type, falling back to MetadataType.None.
        detail.MetadataType = System.Enum.TryParse(dto.MetadataType, out MetadataType metadataType) ? metadataType : MetadataType.None;
        // The schema ids are copied into a new list; null stays null.
        detail.TagDatasetMetadataSchemaIds = dto.TagDatasetMetadataSchemaIds?.ToList();
        return detail;
    }
}
