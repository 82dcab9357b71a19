/*
 * Data contract for a point cloud whose serialized form leaves out each member still at its
 * default value, and whose name is limited to 200 characters and may not be blank.
 */
using System.Runtime.Serialization;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    [DataContract]
    public class PointCloudModel
    {
        [DataMember(EmitDefaultValue = false)]
        public PointCloudId? PointCloudId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Guid? ResourceId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public ProjectId ProjectId { get; set; }

        /// <summary>
        /// These attributes only declare limits on Name; they take effect where validation reads
        /// them.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [MaxLength(200)]
        [CannotBeEmptyOrWhiteSpace]
        public string Name { get; set; }

        /// <summary>
        /// Date is a non-nullable DateTime, so with EmitDefaultValue off an unset value
        /// (DateTime.MinValue) is left out of the output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime Date { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Path { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public byte[] RowVersion { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public BoundingBoxModel BoundingBox { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string SurveyName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string SurveyGroupName { get; set; }
    }
}
