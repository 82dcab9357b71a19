/*
 * Describes one tag connection together with the connected tag's name, dataset, direction, badge,
 * position and child and task counts, as a data contract. Each member is left out of the
 * serialized form when it holds its default value.
 */
using System;
using System.Runtime.Serialization;
using Codify.Common;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [DataContract]
public class TagConnectionInfoDto 
    
        {
        [DataMember(EmitDefaultValue = false)]
        public TagConnectionId? TagConnectionId { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public string Description { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }
        
        /// <summary>
        /// Omitted when it equals Guid.Empty, since that is Guid's default value.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid TagResourceId { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public TagDatasetId TagDatasetId { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public string TagDatasetName { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public DatasetType DatasetType { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public TagConnectionDirection Direction { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public TagId TagId { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public string BadgeText { get; set; }
        
        /// <summary>
        /// Being int?, its default is null, so a colour value of 0 is still written and only null
        /// is left out.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? BadgeColour { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public Vector3Dto Position { get; set; }
        
        /// <summary>
        /// As with TaskCount, a count of 0 is serialized because only null, the default of int?, is
        /// omitted.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? ChildCount { get; set; }
        
        [DataMember(EmitDefaultValue = false)]
        public int? TaskCount { get; set; }
    }
}
