/*
 * Turns quick-search metadata filters into search descriptors, giving new filters the starting
 * operator for their metadata type, and compares descriptor lists by value so a search can be
 * checked against the previous one.
 */
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch
{
    internal static partial class QuickSearchUtility
    {
        /// <summary>
        /// Makes an empty filter for a metadata schema, with the operator its control starts with.
        /// </summary>
        public static MetadataFilter DeserializeFilter(TagDatasetMetadataFilterDetail detail) => new()
        {
            MetadataDetail = detail,
            Operator = detail.MetadataType switch
            {
                MetadataType.String or MetadataType.URL => DataFilterOperator.IsEqualTo,
                MetadataType.List => DataFilterOperator.HasOneOf,
                _ => DataFilterOperator.NotSet
            }
        };

        /// <summary>
        /// Makes the search descriptors of the filters that filter something.
        /// </summary>
        public static List<TagMetadataFilterDescriptor> ToDescriptors(IEnumerable<MetadataFilter> metadataFilters) =>
            ReplaceIrregularDescriptors(metadataFilters
                .Where(f => f.MetadataDetail is not null)
                .Select(f => new TagMetadataFilterDescriptor(f.MetadataDetail!.MetadataType, f.Operator, f.Value!, f.MetadataDetail.TagDatasetMetadataSchemaIds ?? new List<Core.DataTransfer.Ids.TagDatasetMetadataSchemaId>())
                {
                    Value2 = f.Value2!
                })
                .ToList());

        /// <summary>
        /// Lists are compared position by position, so equal descriptors in a different order make
        /// the lists unequal.
        /// </summary>
        public static bool AreEqual(IList<TagMetadataFilterDescriptor>? first, IList<TagMetadataFilterDescriptor>? second)
        {
            // Two null lists are equal; one null and one set are unequal.
            if (first is null || second is null)
                return first is null && second is null;

            // Count is checked first because Zip stops at the shorter list; values compare by
            // formatted text, so a list {1, 2} equals the string "1,2", and schema ids must match
            // in order.
            return first.Count == second.Count && first.Zip(second).All(p =>
                p.First.MetadataType == p.Second.MetadataType
                && p.First.Operator == p.Second.Operator
                && Format(p.First.Value) == Format(p.Second.Value)
                && Format(p.First.Value2) == Format(p.Second.Value2)
                && p.First.TagDatasetMetadataSchemaIds.SequenceEqual(p.Second.TagDatasetMetadataSchemaIds));
        }

        /// <summary>
        /// Null becomes empty and strings stay as they are, matched before IEnumerable since a
        /// string is enumerable and would otherwise be joined character by character; other
        /// collections are joined with commas, and anything else uses ToString.
        /// </summary>
        private static string Format(object? value) => value switch
        {
            null => string.Empty,
            string text => text,
            System.Collections.IEnumerable items => string.Join(",", items.Cast<object>()),
            _ => value.ToString() ?? string.Empty
        };
    }
}
