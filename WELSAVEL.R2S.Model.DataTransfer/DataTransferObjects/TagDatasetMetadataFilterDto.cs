/*
 * Holds a name, a metadata type and a list of metadata schema ids, with no DataContract
 * attributes.
 */
using System.Collections.Generic;
using Codify.Common;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    public class TagDatasetMetadataFilterDto
    {
        public string Name { get; set; }
        public string MetadataType { get; set; }

        /// <summary>
        /// Nothing here initialises the list, so it may be null.
        /// </summary>
        public List<TagDatasetMetadataSchemaId> TagDatasetMetadataSchemaIds { get; set; }
    }
}
