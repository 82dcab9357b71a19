/*
 * Serializable lookup entry for a project group, giving its id, display name and whether it is
 * enabled.
 */
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model
{
    [DataContract]
    public class ProjectGroupLookupModel
    {
        [DataMember]
        public ProjectGroupId ProjectGroupId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }


    }
}
