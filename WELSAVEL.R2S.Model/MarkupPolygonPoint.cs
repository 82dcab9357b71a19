/*
 * Holds one corner of a markup polygon as a data-contract model: its own ids, the owning polygon's
 * id, an optional sequence index and two coordinates. MarkupPolygon's setters overwrite
 * ParentPolygonId whenever the polygon's id or point list is assigned, so a value set here
 * directly can be replaced.
 */
using System;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model
{
    [DataContract]
    public partial class MarkupPolygonPoint
    {
        private readonly IProjectContext context;

        private MarkupPolygonPointId? markupPolygonPointId;

        private Guid resourceId;

        private MarkupPolygonId? parentPolygonId;

        private int? index;

        private double? xOrPan;
        private double? yOrTilt;

        [DataMember]
        public MarkupPolygonPointId? MarkupPolygonPointId
        {
            get => markupPolygonPointId;
            set => markupPolygonPointId = value;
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
        public MarkupPolygonId? ParentPolygonId
        {
            get => parentPolygonId;
            set => parentPolygonId = value;
        }

        [DataMember]
        public int? Index
        {
            get => index;
            set => index = value;
        }

        /// <summary>
        /// Both coordinates are nullable, so a point can be stored without a position.
        /// </summary>
        [DataMember]
        public double? XOrPan
        {
            get => xOrPan;
            set => xOrPan = value;
        }

        [DataMember]
        public double? YOrTilt
        {
            get => yOrTilt;
            set => yOrTilt = value;
        }
    }
}
