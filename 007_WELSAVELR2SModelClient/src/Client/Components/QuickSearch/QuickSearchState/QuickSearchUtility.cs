using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using System;
using System.Collections.Generic;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch
{
    internal static class QuickSearchUtility
    {
        public static List<TagMetadataFilterDescriptor> ReplaceIrregularDescriptors(List<TagMetadataFilterDescriptor> original)
        {
            List<TagMetadataFilterDescriptor> result = new List<TagMetadataFilterDescriptor>();

            foreach (var fd in original)
            {
                if (fd.Operator == DataFilterOperator.IsNotSet)
                {
                    if (fd.Value != null && fd.Value2 != null)
                    {
                        result.Add(new TagMetadataFilterDescriptor(
                            fd.MetadataType
                            , DataFilterOperator.GreaterThanOrEquals
                            , fd.Value
                            , fd.TagDatasetMetadataSchemaIds));

                        result.Add(new TagMetadataFilterDescriptor(
                            fd.MetadataType
                            , DataFilterOperator.LowerThanOrEquals
                            , fd.Value2
                            , fd.TagDatasetMetadataSchemaIds));
                    }
                }
                else if (fd.MetadataType == MetadataType.Boolean && fd.Operator == DataFilterOperator.LowerThanOrEquals)
                {
                    result.Add(new TagMetadataFilterDescriptor(
                            fd.MetadataType
                            , DataFilterOperator.LowerThanOrEquals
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
                cache[(mf.MetadataDetail.Name, mf.MetadataDetail.MetadataType)] = mf;
            }
        }
    }
}
