/*
 * Static helpers that normalise tag metadata filter descriptors and index metadata filters by
 * field. ReplaceIrregularDescriptors returns a new list. In it, NotSet descriptors become a closed
 * range or are dropped, boolean IsLessThanOrEqualTo descriptors are rebuilt from their second
 * value, and all others pass through unchanged. CacheFilterStates writes filters into a dictionary
 * that the caller owns.
 */
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using System;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch
{
    internal static partial class QuickSearchUtility
    {
        public static List<TagMetadataFilterDescriptor> ReplaceIrregularDescriptors(List<TagMetadataFilterDescriptor> original)
        {
            List<TagMetadataFilterDescriptor> result = new List<TagMetadataFilterDescriptor>();

            foreach (var fd in original)
            {
                // A NotSet descriptor with both values becomes two descriptors; for example, Value
                // 5 and Value2 10 give IsGreaterThanOrEqualTo 5 and IsLessThanOrEqualTo 10. If
                // either value is null, the descriptor is dropped.
                if (fd.Operator == DataFilterOperator.NotSet)
                {
                    if (fd.Value != null && fd.Value2 != null)
                    {
                        result.Add(new TagMetadataFilterDescriptor(
                            fd.MetadataType
                            , DataFilterOperator.IsGreaterThanOrEqualTo
                            , fd.Value
                            , fd.TagDatasetMetadataSchemaIds));

                        result.Add(new TagMetadataFilterDescriptor(
                            fd.MetadataType
                            , DataFilterOperator.IsLessThanOrEqualTo
                            , fd.Value2
                            , fd.TagDatasetMetadataSchemaIds));
                    }
                }
                else if (fd.MetadataType == MetadataType.Boolean && fd.Operator == DataFilterOperator.IsLessThanOrEqualTo)
                {
                    // The rebuilt descriptor keeps its operator but takes Value2 as its value, and
                    // Value is discarded.
                    result.Add(new TagMetadataFilterDescriptor(
                            fd.MetadataType
                            , DataFilterOperator.IsLessThanOrEqualTo
                            , fd.Value2
                            , fd.TagDatasetMetadataSchemaIds));
                }
                else
                {
                    result.Add(fd);
                }
            }

            return result;
        }

        internal static void CacheFilterStates(IList<MetadataFilter> metadataFilters
            , IDictionary<(string, MetadataType), MetadataFilter> cache)
        {
            foreach (MetadataFilter mf in metadataFilters)
            {
                // Indexer assignment overwrites, so when two filters share a name and type, the
                // later one in the list wins. Entries for other keys are left untouched.
                cache[(mf.MetadataDetail.Name, mf.MetadataDetail.MetadataType)] = mf;
            }
        }
    }
}
