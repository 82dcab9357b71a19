/*
 * Carries a tag dataset's id, name, dataset type and default visibility as a data contract whose
 * members are dropped from the serialized form when they hold their default value.
 */
using System.Runtime.Serialization;
using Codify.Common;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [System.Runtime.Serialization.DataContract]
public class TagDatasetDatasetDto 
    
        {
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public TagDatasetId TagDatasetId { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }
        
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public DatasetType DatasetType { get; set; }
        
        /// <summary>
        /// False is omitted when serialized and read back as false.
        /// </summary>
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
        public bool IsShownByDefault { get; set; }

    }
}
