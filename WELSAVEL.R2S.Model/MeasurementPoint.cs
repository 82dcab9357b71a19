/*
 * Holds one point of a measurement as a data-contract model: its ids, the owning measurement's id,
 * an optional sequence index and X, Y and Z coordinates. Measurement's setters overwrite
 * ParentMeasurementId whenever the measurement id or point list is assigned, so a value set here
 * directly can be replaced.
 */
using System;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model
{
    [DataContract]
    public partial class MeasurementPoint
    {
        private readonly IProjectContext context;

        private MeasurementPointId? measurementPointId;

        private Guid resourceId;

        private MeasurementId? parentMeasurementId;

        private int? index;

        /// <summary>
        /// Unlike the polygon point coordinates, these are non-nullable. Every point therefore has
        /// a full position, and an unset axis reads 0.
        /// </summary>
        private double x;
        private double y;
        private double z;

        [DataMember]
        public MeasurementPointId? MeasurementPointId
        {
            get => measurementPointId;
            set => measurementPointId = value;
        }

        [DataMember]
        public Guid ResourceId
        {
            get => resourceId;
            set => resourceId = value;
        }

        /// <summary>
        /// Null when context is null.
        /// </summary>
        public ProjectId? ProjectId => context?.ProjectId;

        [DataMember]
        public MeasurementId? ParentMeasurementId
        {
            get => parentMeasurementId;
            set => parentMeasurementId = value;
        }

        [DataMember]
        public int? Index
        {
            get => index;
            set => index = value;
        }

        [DataMember]
        public double X
        {
            get => x;
            set => x = value;
        }

        [DataMember]
        public double Y
        {
            get => y;
            set => y = value;
        }

        [DataMember]
        public double Z
        {
            get => z;
            set => z = value;
        }
    }
}
