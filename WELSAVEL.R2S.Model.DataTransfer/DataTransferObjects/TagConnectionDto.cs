/*
 * Carries a connection between two tags in a project as a data contract. Every member uses
 * EmitDefaultValue = false, so null ids, a false IsReciprocal and a null RowVersion are left out
 * when serialized and read back as their defaults.
 */
using System.Runtime.Serialization;
using Codify.Common;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [DataContract]
public class TagConnectionDto 
    
        {
        /// <summary>
        /// Nullable and, unlike the other three ids, not marked MustBeSelected.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public TagConnectionId? TagConnectionId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        [MustBeSelected]
        public ProjectId? ProjectId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        [MustBeSelected]
        public TagId? FromTagId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        [MustBeSelected]
        public TagId? ToTagId { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public bool IsReciprocal { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public byte[] RowVersion { get; set;}
    }
}
