/*
 * Converts metadata filters between the model and preset value DTOs. The model holds values as
 * plain objects, while the DTOs wrap each value in a class per metadata type. ToValue unwraps by
 * the DTO's runtime class, and ToDto wraps by the filter's metadata type, so the wrapper chosen
 * follows the type, not the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps metadata filters, whose values are typed by the metadata type they filter.
/// </summary>
public class MetadataFilterMapper
{
    /// <summary>
    /// Creates the detail that a metadata filter view shows for a metadata field.
    /// </summary>
    public TagDatasetMetadataFilterDetail CreateFilterMappingForMetadataFilterView()
    {
        // Returns a new, empty detail on each call, so changing one does not affect another.
        return new TagDatasetMetadataFilterDetail();
    }

    public MetadataFilter ToModelItem(MetadataFilterPresetValueDto dto)
    {
        // The detail is rebuilt from the DTO's name and metadata type only; its other fields stay
        // at their defaults.
        return new MetadataFilter
        {
            Operator = dto.Operator,
            MetadataDetail = new TagDatasetMetadataFilterDetail { Name = dto.Name, MetadataType = dto.MetadataType },
            Value = ToValue(dto.Value),
            Value2 = ToValue(dto.Value2),
            DateTimeMetadataFilterProperties = dto.DateTimeMetadataFilterProperties == null
                ? null
                : new DateTimeMetadataFilterProperties
                {
                    IsRelativePeriod = dto.DateTimeMetadataFilterProperties.IsRelativePeriod,
                    RelativeDateFilterPeriodId = dto.DateTimeMetadataFilterProperties.RelativeDateFilterPeriodId,
                },
        };
    }

    public MetadataFilterPresetValueDto ToDto(MetadataFilter filter)
    {
        // Without a detail the type is None, which sends the values through the string branch.
        MetadataType metadataType = filter.MetadataDetail?.MetadataType ?? MetadataType.None;
        return new MetadataFilterPresetValueDto
        {
            Name = filter.MetadataDetail?.Name,
            MetadataType = metadataType,
            Operator = filter.Operator,
            Value = ToDto(metadataType, filter.Value),
            Value2 = ToDto(metadataType, filter.Value2),
            DateTimeMetadataFilterProperties = filter.DateTimeMetadataFilterProperties == null
                ? null
                : new DateTimeMetadataFilterPropertiesDto
                {
                    IsRelativePeriod = filter.DateTimeMetadataFilterProperties.IsRelativePeriod,
                    RelativeDateFilterPeriodId = filter.DateTimeMetadataFilterProperties.RelativeDateFilterPeriodId,
                },
        };
    }

    /// <summary>
    /// Unknown DTO classes and null values give null. A string DTO's value enters the model as its
    /// list, so a round trip turns a single string into a one-item list.
    /// </summary>
    private static object ToValue(MetadataFilterValueDtoBase value)
    {
        return value switch
        {
            MetadataFilterBoolValueDtoBase boolean => boolean.Value,
            MetadataFilterDateTimeValueDtoBase dateTime => dateTime.Value,
            MetadataFilterDecimalValueDtoBase @decimal => @decimal.Value,
            MetadataFilterIntValueDtoBase integer => integer.Value,
            MetadataFilterStringValueDtoBase text => text.Value,
            MetadataFilterStringListValueDtoBase list => list.Value,
            _ => null,
        };
    }

    private static MetadataFilterValueDtoBase ToDto(MetadataType metadataType, object value)
    {
        if (value == null)
        {
            return null;
        }

        // Convert throws on values it cannot turn into the target type, and Integer rounds
        // fractions to the nearest even number, so 2.5 gives 2 and 3.5 gives 4. List values must
        // be sequences of list option IDs or the cast throws. In the default branch a single
        // string becomes a one-item list, so "abc" gives ["abc"].
        return metadataType switch
        {
            MetadataType.Boolean => new MetadataFilterBoolValueDtoBase { Value = Convert.ToBoolean(value) },
            MetadataType.DateTime => new MetadataFilterDateTimeValueDtoBase { Value = Convert.ToDateTime(value) },
            MetadataType.Decimal => new MetadataFilterDecimalValueDtoBase { Value = Convert.ToDecimal(value) },
            MetadataType.Integer => new MetadataFilterIntValueDtoBase { Value = Convert.ToInt32(value) },
            MetadataType.List => new MetadataFilterStringListValueDtoBase { Value = ((IEnumerable<TagDatasetMetadataSchemaListOptionId>)value).ToList() },
            _ => new MetadataFilterStringValueDtoBase { Value = value is string text ? [text] : ((IEnumerable<string>)value).ToList() },
        };
    }
}
