/*
 * Id, display name and active flag for a lookup entry keyed by a typed id struct.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    [DataContract]
    public class LookupDto<T> where T : struct, IId
    {
        [DataMember]
        public T Id { get; set; }
        /// <summary>
        /// Always has a value: the int from Id is widened to int?.
        /// </summary>
        public int? IntId => Id.Value;
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public bool IsActive { get; set; }
    }
}
