using WELSAVEL.R2S.Core.DataTransfer.Security;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    /// <summary>
    /// Base Data Transfer Object for all DTOs.
    /// </summary>
    [DataContract]
    public class PrimaryKeyAndRowVersionDto : DataTransferObjectBase, IPrimaryKeyAndRowVersion
    {
        /// <summary>
        /// EmitDefaultValue false leaves the key out when it is null, so unsaved objects serialise
        /// without it.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? PrimaryKey { get; set; }
    }
}
