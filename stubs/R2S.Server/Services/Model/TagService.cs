// Stand-in for the R2S backend: the datatags of a project: their hierarchy, positions and metadata values; paged,
// sorted and filtered lists (by dataset, text, position and metadata), the tags near a position or an asset, and the
// Excel report of a filtered list.
using ClosedXML.Excel;
using Codify.Common.WebServices;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace R2S.Server.Services.Model;

public class TagService(ModelStore store) : ITagService
{
    public Task<int> GetTagCount(ProjectId projectId)
    {
        lock (store)
        {
            return Task.FromResult(Tags(projectId).Count());
        }
    }

    public Task<PagedCollectionResponse<TagDto>> GetTags(ProjectId projectId, PageSortFilterParameters pageSortFilterParameters, DatasetType? datasetType)
    {
        lock (store)
        {
            IEnumerable<TagRecord> tags = Tags(projectId).Where(tag => datasetType == null || Dataset(tag)?.Dataset.DatasetType == datasetType);
            return Task.FromResult(PageSortFilter.Apply(tags, pageSortFilterParameters, GetMember, tag => Describe(store, tag)));
        }
    }

    public Task<OffsetCollectionResponse<TagDto>> GetFilteredTags(ProjectId projectId, TagFilterParameters filterParameters)
    {
        lock (store)
        {
            List<TagRecord> found = Filter(projectId, filterParameters).ToList();
            List<TagDto> page = found.Skip(filterParameters.StartIndex)
                .Take(filterParameters.Count > 0 ? filterParameters.Count : int.MaxValue)
                .Select(tag => Describe(store, tag))
                .ToList();
            return Task.FromResult(new OffsetCollectionResponse<TagDto>(page, filterParameters.StartIndex, page.Count, found.Count));
        }
    }

    public Task<IList<TagId>> GetUnpagedTagIds(ProjectId projectId, TagFilterParameters filterParameters)
    {
        lock (store)
        {
            return Task.FromResult<IList<TagId>>(Filter(projectId, filterParameters).Select(tag => tag.TagId).ToList());
        }
    }

    public Task<byte[]> GetExcelReport(ProjectId projectId, TagFilterParameters filterParameters)
    {
        lock (store)
        {
            List<TagRecord> tags = Filter(projectId, filterParameters).ToList();
            List<string> fields = tags
                .SelectMany(tag => tag.Metadata)
                .Select(metadata => store.FindSchema(metadata.TagDatasetMetadataSchemaId!.Value)?.Name)
                .Where(name => name != null)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            string[] columns = ["Name", "Description", "Dataset", "Parent", "Badge", "X", "Y", "Z", "Created (UTC)", "Last updated (UTC)", .. fields];

            using var workbook = new XLWorkbook();
            IXLWorksheet sheet = workbook.Worksheets.Add("Tags");
            for (int column = 0; column < columns.Length; column++)
                sheet.Cell(1, column + 1).Value = columns[column];
            sheet.Row(1).Style.Font.Bold = true;

            int row = 2;
            foreach (TagRecord tag in tags)
            {
                TagDto dto = tag.Tag;
                sheet.Cell(row, 1).Value = dto.Name;
                sheet.Cell(row, 2).Value = dto.Description;
                sheet.Cell(row, 3).Value = Dataset(tag)?.Dataset.Name;
                sheet.Cell(row, 4).Value = dto.ParentTag?.TagId is { } parentId ? store.FindTag(parentId)?.Tag.Name : null;
                sheet.Cell(row, 5).Value = dto.BadgeText;
                if (dto.Position != null)
                {
                    sheet.Cell(row, 6).Value = dto.Position.X;
                    sheet.Cell(row, 7).Value = dto.Position.Y;
                    sheet.Cell(row, 8).Value = dto.Position.Z;
                }
                sheet.Cell(row, 9).Value = dto.CreatedUtc;
                sheet.Cell(row, 10).Value = dto.LastUpdatedUtc;
                foreach (TagMetadataDto metadata in tag.Metadata)
                {
                    TagDatasetMetadataSchemaDto schema = store.FindSchema(metadata.TagDatasetMetadataSchemaId!.Value);
                    int index = schema == null ? -1 : fields.FindIndex(name => string.Equals(name, schema.Name, StringComparison.OrdinalIgnoreCase));
                    if (index >= 0)
                        sheet.Cell(row, 11 + index).Value = XLCellValue.FromObject(ValueOf(Describe(metadata, schema)));
                }
                row++;
            }
            sheet.Columns().AdjustToContents();

            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return Task.FromResult(stream.ToArray());
        }
    }

    /// <summary>
    /// Gets the different text values (and list options) that tags have for the metadata fields, as suggestions; the
    /// parameters filter them by the member "Value".
    /// </summary>
    public Task<PagedCollectionResponse<MetadataAutocompleteSuggestionDto<string>>> FindAllOptionsForMetadataIds(
        ProjectId projectId, IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds, PageSortFilterParameters pageSortFilterParameters)
    {
        lock (store)
        {
            IEnumerable<string> values = Tags(projectId)
                .SelectMany(tag => tag.Metadata)
                .Where(metadata => tagDatasetMetadataSchemaIds.Contains(metadata.TagDatasetMetadataSchemaId!.Value))
                .Select(metadata => metadata.StringValue);
            IEnumerable<string> options = tagDatasetMetadataSchemaIds
                .Select(store.FindSchema)
                .Where(schema => schema != null)
                .SelectMany(schema => schema.ListOptions ?? [])
                .Select(option => option.Name);
            IEnumerable<string> suggestions = values.Concat(options)
                .Where(value => !string.IsNullOrWhiteSpace(value))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Order(StringComparer.OrdinalIgnoreCase);
            return Task.FromResult(PageSortFilter.Apply(suggestions, pageSortFilterParameters,
                (value, member) => value, value => new MetadataAutocompleteSuggestionDto<string> { Value = value }));
        }
    }

    public Task<CollectionResponse<TagChildDto>> GetTagsForDataset(ProjectId projectId, TagDatasetId tagDatasetId, TagId? parentTagId)
    {
        lock (store)
        {
            store.GetTagDataset(projectId, tagDatasetId);
            IList<TagChildDto> children = Tags(projectId)
                .Where(tag => tag.Tag.TagDatasetId == tagDatasetId && tag.Tag.ParentTag?.TagId == parentTagId)
                .Select(tag => ToChild(store, tag))
                .ToList();
            return Task.FromResult(new CollectionResponse<TagChildDto>(children));
        }
    }

    public Task<CollectionResponse<TagHotspotDto>> GetTagsForAsset(ProjectId projectId, AssetId assetId, double hotspotRadius)
    {
        lock (store)
        {
            Vector3Dto position = store.GetAsset(projectId, assetId).Asset.Position;
            if (position == null)
                return Task.FromResult(new CollectionResponse<TagHotspotDto>([]));
            return Task.FromResult(Within(projectId, ModelStore.ToVector3D(position), hotspotRadius, assetId));
        }
    }

    public Task<CollectionResponse<TagHotspotDto>> GetTagsForPosition(ProjectId projectId, Vector3D position, double hotspotRadius)
    {
        lock (store)
        {
            return Task.FromResult(Within(projectId, position, hotspotRadius, null));
        }
    }

    public Task<CollectionResponse<TagHotspotDto>> Get2DTagsForAsset(ProjectId projectId, AssetId assetId)
    {
        lock (store)
        {
            store.GetAsset(projectId, assetId);
            IList<TagHotspotDto> hotspots = store.TagHotspots
                .Where(hotspot => hotspot.ProjectId == projectId && hotspot.ParentAssetId == assetId)
                .Select(hotspot => Describe(store, hotspot))
                .ToList();
            return Task.FromResult(new CollectionResponse<TagHotspotDto>(hotspots));
        }
    }

    public Task<TagDto> GetTag(ProjectId projectId, TagId tagId)
    {
        lock (store)
        {
            TagRecord tag = store.FindTag(tagId);
            return Task.FromResult(tag?.ProjectId == projectId ? Describe(store, tag) : null);
        }
    }

    public Task<string> GetTagName(TagId tagId)
    {
        lock (store)
        {
            return Task.FromResult((store.FindTag(tagId) ?? ModelStore.NotFound<TagRecord>("tag")).Tag.Name);
        }
    }

    public Task<TagId> CreateTag(TagDto tag)
    {
        lock (store)
        {
            ProjectId projectId = tag.ProjectId ?? ModelStore.NotFound<ProjectId>("project");
            TagDatasetRecord dataset = store.GetTagDataset(projectId, tag.TagDatasetId ?? ModelStore.NotFound<TagDatasetId>("tag dataset"));
            if (!dataset.Settings.CanAddTags)
                throw new FaultException($"Tags cannot be added to the tag dataset '{dataset.Dataset.Name}'.");
            Validate(tag, dataset, null);

            DateTime now = DateTime.UtcNow;
            var stored = new TagDto
            {
                TagId = new TagId(store.NewId()),
                TagDatasetId = tag.TagDatasetId,
                ResourceId = Guid.NewGuid(),
                ProjectId = projectId,
                Name = tag.Name.Trim(),
                Description = tag.Description,
                BadgeColour = tag.BadgeColour,
                BadgeText = tag.BadgeText,
                IsArchived = tag.IsArchived,
                Position = tag.Position,
                SpatialCoordinateSource = tag.SpatialCoordinateSource,
                Url = tag.Url,
                ParentTag = tag.ParentTag?.TagId == null ? null : new TagNameDto { TagId = tag.ParentTag.TagId },
                CreatedUtc = now,
                LastUpdatedUtc = now,
                RowVersion = store.NewRowVersion(),
            };
            store.Tags.Add(new TagRecord { Tag = stored });
            return Task.FromResult(stored.TagId.Value);
        }
    }

    public Task<TagDto> SaveTag(TagDto tag)
    {
        lock (store)
        {
            TagRecord record = store.GetTag(tag.ProjectId ?? ModelStore.NotFound<ProjectId>("project"), tag.TagId ?? ModelStore.NotFound<TagId>("tag"));
            ModelStore.CheckRowVersion(record.Tag.RowVersion, tag.RowVersion, "tag");
            TagDatasetRecord dataset = store.GetTagDataset(record.ProjectId, tag.TagDatasetId ?? record.Tag.TagDatasetId!.Value);
            Validate(tag, dataset, record);

            TagDto stored = record.Tag;
            if (stored.TagDatasetId != dataset.TagDatasetId)
                record.Metadata.Clear();
            stored.TagDatasetId = dataset.TagDatasetId;
            stored.Name = tag.Name.Trim();
            stored.Description = tag.Description;
            stored.BadgeColour = tag.BadgeColour;
            stored.BadgeText = tag.BadgeText;
            stored.IsArchived = tag.IsArchived;
            stored.Position = tag.Position;
            stored.SpatialCoordinateSource = tag.SpatialCoordinateSource;
            stored.Url = tag.Url;
            stored.ParentTag = tag.ParentTag?.TagId == null ? null : new TagNameDto { TagId = tag.ParentTag.TagId };
            Touch(stored);
            return Task.FromResult(Describe(store, record));
        }
    }

    public Task DeleteTag(ProjectId projectId, TagId tagId)
    {
        lock (store)
        {
            TagRecord tag = store.GetTag(projectId, tagId);
            if (store.Tags.Any(child => child.Tag.ParentTag?.TagId == tagId))
                throw new FaultException($"The tag '{tag.Tag.Name}' has child tags. Delete or move them first.");
            store.Tags.Remove(tag);
            store.TagHotspots.RemoveAll(hotspot => hotspot.Tag?.TagId == tagId);
            store.TagConnections.RemoveAll(connection => connection.FromTagId == tagId || connection.ToTagId == tagId);
            store.TagAttachments.RemoveAll(attachment => attachment.TagId == tagId);
        }
        return Task.CompletedTask;
    }

    public Task SetName(ProjectId projectId, TagId tagId, string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new FaultException("A tag needs a name.");
        return Change(projectId, tagId, tag => tag.Name = name.Trim());
    }

    public Task SetDescription(ProjectId projectId, TagId tagId, string description)
    {
        return Change(projectId, tagId, tag => tag.Description = description);
    }

    public Task SetPosition(ProjectId projectId, TagId tagId, Vector3Dto position)
    {
        return Change(projectId, tagId, tag => tag.Position = position);
    }

    public Task RemovePosition(ProjectId projectId, TagId tagId)
    {
        return Change(projectId, tagId, tag => tag.Position = null);
    }

    public Task SetStringMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, string value)
    {
        return SetMetadata(projectId, tagId, tagDatasetMetadataSchemaId, tagMetadataId, [MetadataType.String, MetadataType.URL, MetadataType.IconSelector],
            string.IsNullOrEmpty(value) ? null : metadata => metadata.StringValue = value);
    }

    public Task SetIntegerMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, int? value)
    {
        return SetMetadata(projectId, tagId, tagDatasetMetadataSchemaId, tagMetadataId, [MetadataType.Integer],
            value == null ? null : metadata => metadata.IntegerValue = value);
    }

    public Task SetDecimalMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, double? value)
    {
        return SetMetadata(projectId, tagId, tagDatasetMetadataSchemaId, tagMetadataId, [MetadataType.Decimal],
            value == null ? null : metadata => metadata.DecimalValue = value);
    }

    public Task SetBooleanMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, bool? value)
    {
        return SetMetadata(projectId, tagId, tagDatasetMetadataSchemaId, tagMetadataId, [MetadataType.Boolean],
            value == null ? null : metadata => metadata.BooleanValue = value);
    }

    public Task SetDateTimeMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, DateTime? value)
    {
        return SetMetadata(projectId, tagId, tagDatasetMetadataSchemaId, tagMetadataId, [MetadataType.DateTime],
            value == null ? null : metadata => metadata.DateTimeValue = value);
    }

    public Task SetListMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? tagDatasetMetadataSchemaId, TagMetadataId? tagMetadataId, IList<TagDatasetMetadataSchemaListOptionId> listOptionIds)
    {
        return SetMetadata(projectId, tagId, tagDatasetMetadataSchemaId, tagMetadataId, [MetadataType.List],
            listOptionIds == null || listOptionIds.Count == 0 ? null : metadata => metadata.ListValue = listOptionIds.Distinct().ToList());
    }

    /// <summary>
    /// A copy of the tag as the client sees it: with the names of its parent and grandparent, its children and whether it
    /// has attachments.
    /// </summary>
    public static TagDto Describe(ModelStore store, TagRecord tag)
    {
        TagDto dto = ModelStore.Copy(tag.Tag);
        TagRecord parent = dto.ParentTag?.TagId is { } parentId ? store.FindTag(parentId) : null;
        TagRecord grandparent = parent?.Tag.ParentTag?.TagId is { } grandparentId ? store.FindTag(grandparentId) : null;
        dto.ParentTag = parent == null ? null : new TagNameDto { TagId = parent.TagId, Name = parent.Tag.Name };
        dto.GrandparentTag = grandparent == null ? null : new TagNameDto { TagId = grandparent.TagId, Name = grandparent.Tag.Name };
        dto.HasGreatGrandparent = grandparent?.Tag.ParentTag?.TagId != null;
        dto.Children = store.Tags.Where(child => child.Tag.ParentTag?.TagId == tag.TagId).Select(child => ToChild(store, child)).ToList();
        dto.HasAttachment = store.TagAttachments.Any(attachment => attachment.TagId == tag.TagId);
        return dto;
    }

    public static TagHotspotDto Describe(ModelStore store, TagHotspotDto hotspot)
    {
        TagHotspotDto dto = ModelStore.Copy(hotspot);
        TagRecord tag = hotspot.Tag?.TagId is { } tagId ? store.FindTag(tagId) : null;
        dto.Tag = tag == null ? null : Describe(store, tag);
        return dto;
    }

    /// <summary>
    /// A copy of a metadata value with the name and type of its field, and the names of the list options it holds.
    /// </summary>
    public static TagMetadataDto Describe(TagMetadataDto metadata, TagDatasetMetadataSchemaDto schema)
    {
        TagMetadataDto dto = ModelStore.Copy(metadata);
        dto.Name = schema.Name;
        dto.ValueType = Enum.Parse<MetadataType>(schema.MetadataType);
        dto.ListDisplayValues = dto.ListValue == null
            ? null
            : string.Join(", ", (schema.ListOptions ?? []).Where(option => dto.ListValue.Contains(option.TagDatasetMetadataSchemaListOptionId!.Value)).Select(option => option.Name));
        return dto;
    }

    private static TagChildDto ToChild(ModelStore store, TagRecord tag)
    {
        return new TagChildDto
        {
            ParentTagId = tag.Tag.ParentTag?.TagId,
            TagId = tag.TagId,
            TagDatasetId = tag.Tag.TagDatasetId,
            Name = tag.Tag.Name,
            Description = tag.Tag.Description,
            BadgeColour = tag.Tag.BadgeColour,
            BadgeText = tag.Tag.BadgeText,
            ChildCount = store.Tags.Count(child => child.Tag.ParentTag?.TagId == tag.TagId),
            HasAttachment = store.TagAttachments.Any(attachment => attachment.TagId == tag.TagId),
        };
    }

    private IEnumerable<TagRecord> Tags(ProjectId projectId)
    {
        store.GetProject(projectId);
        return store.Tags.Where(tag => tag.ProjectId == projectId).OrderBy(tag => tag.Tag.Name, StringComparer.OrdinalIgnoreCase);
    }

    private TagDatasetRecord Dataset(TagRecord tag)
    {
        return store.TagDatasets.SingleOrDefault(dataset => dataset.TagDatasetId == tag.Tag.TagDatasetId);
    }

    private object GetMember(TagRecord tag, string member)
    {
        return member switch
        {
            "Name" => tag.Tag.Name,
            "Description" => tag.Tag.Description,
            "CustomFilter_Tag_TagDataset" => Dataset(tag)?.Dataset.Name,
            "BadgeText" => tag.Tag.BadgeText,
            "LastUpdatedUtc" => tag.Tag.LastUpdatedUtc,
            _ => throw new FaultException($"Tags cannot be sorted or filtered by '{member}'."),
        };
    }

    /// <summary>
    /// The tags of the datasets asked for (all when none) whose name, description, badge or text values hold the search
    /// term, that have (or lack) a position when asked, and whose metadata values match every metadata filter.
    /// </summary>
    private IEnumerable<TagRecord> Filter(ProjectId projectId, TagFilterParameters filter)
    {
        string term = filter.SearchTerm?.Trim();
        return Tags(projectId)
            .Where(tag => filter.TagDatasetIds == null || filter.TagDatasetIds.Count == 0 || filter.TagDatasetIds.Contains(tag.Tag.TagDatasetId!.Value))
            .Where(tag => filter.WithPosition == null || (tag.Tag.Position != null) == filter.WithPosition)
            .Where(tag => string.IsNullOrEmpty(term)
                || new[] { tag.Tag.Name, tag.Tag.Description, tag.Tag.BadgeText }.Concat(tag.Metadata.Select(metadata => metadata.StringValue))
                    .Any(text => text?.Contains(term, StringComparison.OrdinalIgnoreCase) == true))
            .Where(tag => (filter.TagMetadataFilterDescriptors ?? []).All(descriptor => Matches(tag, descriptor)));
    }

    private static bool Matches(TagRecord tag, TagMetadataFilterDescriptor descriptor)
    {
        TagMetadataDto metadata = tag.Metadata.FirstOrDefault(value => descriptor.TagDatasetMetadataSchemaIds?.Contains(value.TagDatasetMetadataSchemaId!.Value) == true);
        object value = metadata == null ? null : descriptor.MetadataType switch
        {
            MetadataType.Boolean => metadata.BooleanValue,
            MetadataType.DateTime => metadata.DateTimeValue,
            MetadataType.Decimal => metadata.DecimalValue,
            MetadataType.Integer => metadata.IntegerValue,
            MetadataType.List => metadata.ListValue,
            _ => metadata.StringValue,
        };

        object operand = descriptor.Value, operand2 = descriptor.Value2;
        if (operand is RelativeDateFilterPeriodId periodId && RelativeDateFilterPeriodService.GetRange(periodId) is { } range)
            return value is DateTime date && date >= range.From && date <= range.To;
        if (operand is System.Collections.IEnumerable operands and not string && descriptor.Operator is DataFilterOperator.IsEqualTo or DataFilterOperator.Contains)
        {
            return descriptor.MetadataType == MetadataType.List
                ? PageSortFilter.Compare(value, DataFilterOperator.HasOneOf, operand, null)
                : operands.Cast<object>().Any(item => PageSortFilter.Compare(value, descriptor.Operator, item, null));
        }
        if (operand is System.Collections.IEnumerable excluded and not string && descriptor.Operator is DataFilterOperator.IsNotEqualTo or DataFilterOperator.DoesNotContain)
        {
            return descriptor.MetadataType == MetadataType.List
                ? !PageSortFilter.Compare(value, DataFilterOperator.HasOneOf, operand, null)
                : excluded.Cast<object>().All(item => PageSortFilter.Compare(value, descriptor.Operator, item, null));
        }
        return PageSortFilter.Compare(value, descriptor.Operator, operand, operand2);
    }

    private CollectionResponse<TagHotspotDto> Within(ProjectId projectId, Vector3D position, double radius, AssetId? assetId)
    {
        IList<TagHotspotDto> hotspots = Tags(projectId)
            .Where(tag => tag.Tag.Position != null && ModelStore.Distance(tag.Tag.Position, position) <= radius)
            .OrderBy(tag => ModelStore.Distance(tag.Tag.Position, position))
            .Select(tag => new TagHotspotDto { ProjectId = projectId, ParentAssetId = assetId, Tag = Describe(store, tag) })
            .ToList();
        return new CollectionResponse<TagHotspotDto>(hotspots);
    }

    private void Validate(TagDto tag, TagDatasetRecord dataset, TagRecord existing)
    {
        if (string.IsNullOrWhiteSpace(tag.Name))
            throw new FaultException("A tag needs a name.");
        if (tag.ParentTag?.TagId is not { } parentId)
            return;
        if (!dataset.Dataset.IsHierarchical)
            throw new FaultException($"The tags of the tag dataset '{dataset.Dataset.Name}' have no parents.");
        TagRecord parent = store.FindTag(parentId);
        if (parent == null || parent.Tag.TagDatasetId != dataset.TagDatasetId)
            throw new FaultException("The parent of a tag must be a tag of the same dataset.");
        for (TagRecord ancestor = parent; ancestor != null; ancestor = ancestor.Tag.ParentTag?.TagId is { } id ? store.FindTag(id) : null)
        {
            if (existing != null && ancestor.TagId == existing.TagId)
                throw new FaultException("A tag cannot be its own ancestor.");
        }
    }

    private Task Change(ProjectId projectId, TagId tagId, Action<TagDto> change)
    {
        lock (store)
        {
            TagDto tag = store.GetTag(projectId, tagId).Tag;
            change(tag);
            Touch(tag);
        }
        return Task.CompletedTask;
    }

    private void Touch(TagDto tag)
    {
        tag.LastUpdatedUtc = DateTime.UtcNow;
        tag.RowVersion = store.NewRowVersion();
    }

    /// <summary>
    /// Sets (or with no value, removes) the tag's value for a metadata field of its dataset, of one of the types given.
    /// </summary>
    private Task SetMetadata(ProjectId projectId, TagId tagId, TagDatasetMetadataSchemaId? schemaId, TagMetadataId? metadataId, MetadataType[] types, Action<TagMetadataDto> setValue)
    {
        lock (store)
        {
            TagRecord tag = store.GetTag(projectId, tagId);
            TagMetadataDto metadata = tag.Metadata.SingleOrDefault(value => (metadataId != null && value.TagMetadataId == metadataId)
                || (metadataId == null && value.TagDatasetMetadataSchemaId == schemaId));
            TagDatasetMetadataSchemaDto schema = store.FindSchema(schemaId ?? metadata?.TagDatasetMetadataSchemaId ?? ModelStore.NotFound<TagDatasetMetadataSchemaId>("metadata field"));
            if (schema == null || schema.TagDatasetId != tag.Tag.TagDatasetId)
                ModelStore.NotFound<TagDatasetMetadataSchemaDto>("metadata field of the tag's dataset");
            MetadataType type = Enum.Parse<MetadataType>(schema.MetadataType);
            if (!types.Contains(type))
                throw new FaultException($"The field '{schema.Name}' holds values of type {type}.");

            if (setValue == null)
            {
                if (schema.IsMandatory)
                    throw new FaultException($"The field '{schema.Name}' needs a value.");
                if (metadata != null)
                    tag.Metadata.Remove(metadata);
            }
            else
            {
                var value = new TagMetadataDto { TagId = tagId, TagDatasetMetadataSchemaId = schema.TagDatasetMetadataSchemaId, ValueType = type };
                setValue(value);
                if (value.ListValue?.Any(optionId => schema.ListOptions?.Any(option => option.TagDatasetMetadataSchemaListOptionId == optionId) != true) == true)
                    throw new FaultException($"The field '{schema.Name}' has no such option.");
                value.TagMetadataId = metadata?.TagMetadataId ?? new TagMetadataId(store.NewId());
                if (metadata != null)
                    tag.Metadata.Remove(metadata);
                tag.Metadata.Add(value);
            }
            Touch(tag.Tag);
        }
        return Task.CompletedTask;
    }

    private static object ValueOf(TagMetadataDto metadata)
    {
        return metadata.ValueType switch
        {
            MetadataType.Boolean => metadata.BooleanValue,
            MetadataType.DateTime => metadata.DateTimeValue,
            MetadataType.Decimal => metadata.DecimalValue,
            MetadataType.Integer => metadata.IntegerValue,
            MetadataType.List => metadata.ListDisplayValues,
            _ => metadata.StringValue,
        };
    }
}
