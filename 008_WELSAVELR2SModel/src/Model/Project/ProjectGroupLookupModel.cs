using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model
{
    [DataContract]
    public class ProjectGroupLookupModel
    {
        public ProjectGroupId ProjectGroupId { get; set; }

        public string Name { get; set; }

        public bool IsEnabled { get; set; }


    }
}
