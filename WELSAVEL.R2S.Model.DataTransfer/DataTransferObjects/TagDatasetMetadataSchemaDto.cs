/*
 * Describes one metadata field on a tag dataset: its name, type, whether it is mandatory, sort
 * order and list options. The class is partial, so other members may be declared elsewhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.TagDatasets;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
public partial class TagDatasetMetadataSchemaDto : DataTransferObjectBase
    
        {
        [Obsolete]
        public Guid TagDatasetMetadataSchemaResourceId { get; set; }

        public TagDatasetMetadataSchemaId? TagDatasetMetadataSchemaId { get; set; }

        public TagDatasetId TagDatasetId { get; set; }

        [CannotBeEmptyOrWhiteSpace]
        [StringLength(50)]
        public string Name { get; set; }

        [MustBeSelected]
        public string MetadataType { get; set; }

        public bool IsMandatory { get; set; }

        public ProjectId ProjectId { get; set; }

        /// <summary>
        /// Computed with no setter, so a schema with no id counts as new and assigning any id makes
        /// it false.
        /// </summary>
        public bool IsNew => TagDatasetMetadataSchemaId == null;

        public int? SortOrder { get; set; }

        /// <summary>
        /// Nothing here initialises the list, so it may be null.
        /// </summary>
        public IList<TagDatasetMetadataSchemaListOptionDto> ListOptions { get; set; }
    }
}
