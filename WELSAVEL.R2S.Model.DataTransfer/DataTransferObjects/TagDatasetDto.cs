/*
 * Holds a tag dataset's full definition within a project (identity, name and description, flags,
 * three colours, icon, row version and dataset type) as a data contract. Members at their default
 * are left out when serialized, so false flags and zero colours travel as absent fields and come
 * back as false and 0.
 */
using System;
using System.Runtime.Serialization;
using Codify.Common;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [DataContract]
    public class TagDatasetDto
    {
        [DataMember(EmitDefaultValue = false)]
        public TagDatasetId? TagDatasetId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid? ResourceId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public ProjectId ProjectId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        [MaxLength(50)]
        [CannotBeEmptyOrWhiteSpace]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsActive { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsHierarchical { get; set; }

        /// <summary>
        /// TagDatasetDatasetDto names the same idea IsShownByDefault, so code copying between the
        /// two types cannot pair these members by name.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsShownDefault { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool CanAddTags { get; set; }

        /// <summary>
        /// Colour held as an int, as are HoverColour and SelectedColour; 0 is the default and is
        /// omitted from the output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int FillColour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int HoverColour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int SelectedColour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Icon { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public byte[] RowVersion { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DatasetType DatasetType { get; set; }
    }
}
