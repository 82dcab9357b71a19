/*
 * Offers an empty constructor and one that sets the metadata type, the operator, the value and the
 * schema ids.
 */
using System.Collections.Generic;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    public partial class TagMetadataFilterDescriptor
    {
        public TagMetadataFilterDescriptor()
        {
        }

        public TagMetadataFilterDescriptor(MetadataType metadataType, DataFilterOperator filterOperator, object value, IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds)
        {
            this.metadataType = metadataType;
            this.filterOperator = filterOperator;
            this.value = value;
            // The list is stored as given, not copied, so later changes by the caller show up
            // here.
            this.tagDatasetMetadataSchemaIds = tagDatasetMetadataSchemaIds;
        }
    }
}
