/*
 * Serializable data contract for the editable fields of a project, with validation attributes on
 * the fields that are constrained. Only members marked DataMember are serialized.
 */
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System;
using System.Runtime.Serialization;


namespace WELSAVEL.R2S.Model
{
    [DataContract]
    public class ProjectEditModel
    {

        [DataMember]

        public ProjectId? ProjectId { get; set; }

        [DataMember]

        public Guid? ResourceId { get; set; }

        /// <summary>
        /// Title must be non-blank and within the declared limit of 50.
        /// </summary>
        [DataMember]
        [MaxLength(50), CannotBeEmptyOrWhiteSpace]

        public string Title { get; set; }

        /// <summary>
        /// Region has the same limit of 50 but, unlike Title, carries no rule against being blank.
        /// </summary>
        [DataMember]
        [MaxLength(50)]

        public string Region { get; set; }

        [DataMember]

        public DateTime? DeliveryDate { get; set; }

        [DataMember]

        public UrlSlug UrlSlug { get; set; }

        [DataMember]
        public bool IsLegacyProject { get; set; }

        /// <summary>
        /// Nullable, so the check behind MustBeSelected sees an unchosen volume size as null.
        /// </summary>
        [DataMember]

        [MustBeSelectedAttribute]
        public float? ArchiveVolumeSize { get; set; }

        [DataMember]
        public DisplayMeasurementUnit DefaultDisplayMeasurementUnit { get; set; }

        /// <summary>
        /// The default range of the tag hotspots for the new map viewer in meters. 
        /// </summary>
        [DataMember]
        public float DefaultHotspotRange { get; set; }

        [DataMember]

        public byte[] RowVersion { get; set; }

    }
}
