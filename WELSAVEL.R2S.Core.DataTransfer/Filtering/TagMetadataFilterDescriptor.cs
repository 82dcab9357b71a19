/*
 * Filter condition on tag metadata: the schema ids it applies to, an operator, one or two operand
 * values and the metadata type. Value and Value2 are typed as object, and the KnownType attributes
 * register lists of strings and of list-option ids so those list types can travel in them when
 * serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Core.DataTransfer.Filtering
{
    [KnownType(typeof (List<string>))]
    [KnownType(typeof (List<TagDatasetMetadataSchemaListOptionId>))]
    [Serializable]
    public partial class TagMetadataFilterDescriptor :
        DataFilterDescriptorBase
    {
        private IList<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds;
        private DataFilterOperator filterOperator;
        private object value;
        private object value2;
        private MetadataType metadataType;

        public IList<TagDatasetMetadataSchemaId> TagDatasetMetadataSchemaIds
        {
            get { return tagDatasetMetadataSchemaIds; }
            set { tagDatasetMetadataSchemaIds = value; }
        }

        public DataFilterOperator Operator
        {
            get { return filterOperator; }
            set { filterOperator = value; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Second operand, held alongside Value with the same object typing and known-type rules.
        /// </summary>
        public object Value2
        {
            get { return value2; }
            set { value2 = value; }
        }

        public MetadataType MetadataType
        {
            get { return metadataType; }
            set { metadataType = value; }
        }

        /// <summary>
        /// Converts the typed schema ids to ints and builds a new list on every read. Select throws
        /// ArgumentNullException when TagDatasetMetadataSchemaIds is null.
        /// </summary>
        public IList<int> TagDatasetMetadataSchemaIntIds => tagDatasetMetadataSchemaIds.Select(x => x.Value).ToList();
    }
}
