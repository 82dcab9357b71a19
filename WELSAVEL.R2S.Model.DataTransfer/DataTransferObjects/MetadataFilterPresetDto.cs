/*
 * Saves a named set of metadata filters for a project, together with the tag datasets they apply
 * to and the user who created the preset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [DataContract]
    public class MetadataFilterPresetDto : DataTransferObjectBase
    {
        [DataMember] public MetadataFilterPresetId? MetadataFilterPresetId { get; set; }
        [DataMember] public string? Name { get; set; }
        [DataMember] public string? Description { get; set; }
        /// <summary>
        /// CreatedByUserId and ProjectId are non-nullable and use plain DataMember, so they are
        /// always serialized. Entries of MetadataFilters may themselves be null.
        /// </summary>
        [DataMember] public UserId CreatedByUserId { get; set; }
        [DataMember] public ProjectId ProjectId { get; set; }
        [DataMember] public IList<TagDatasetId>? TagDatasetIds { get; set; }
        [DataMember] public IList<MetadataFilterPresetValueDto?>? MetadataFilters { get; set; }
        [DataMember] public bool? WithPosition { get; set; }
        [DataMember] public Guid? ResourceId { get; set; }
    }
}
