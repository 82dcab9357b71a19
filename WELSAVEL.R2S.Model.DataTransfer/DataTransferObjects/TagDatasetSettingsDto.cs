/*
 * Carries a tag dataset's settings for a project as a data contract: active and hierarchical
 * flags, default visibility, and Can… permission flags covering attachments, adding tags and
 * editing tags, names and descriptions, position coordinates, labels, metadata and links. Every
 * flag is a bool marked EmitDefaultValue = false, so only flags set to true appear in the
 * serialized form, and a receiver reading a missing flag gets false.
 */
using System.Runtime.Serialization;
using Codify.Common;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [System.Runtime.Serialization.DataContract]
public class TagDatasetSettingsDto 
    
        {
        /// <summary>
        /// Nullable, so null drops it from the output; ProjectId is not nullable and is dropped
        /// only when it equals its type's default.
        /// </summary>
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public TagDatasetId? TagDatasetId { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public ProjectId ProjectId { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool IsActive { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool IsHierarchical { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool CanManageAttachments { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool IsShownDefault { get; set; }

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool CanAddTags { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool CanEditTags { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool CanEditNameAndDescription { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool CanEditPositionCoordinates { get; set; }

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool CanEditLabels { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool CanEditMetadata { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool CanEditLinks { get; set; }
        
        /// <summary>
        /// A null array is omitted from the output.
        /// </summary>
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public byte[] RowVersion { get; set;}
    }
}
