/*
 * Describes one vertex of a markup polygon, which ParentPolygonId links to its polygon and Index
 * places in order. Unlike the polygon DTO, its members use plain DataMember, so null values are
 * still written out.
 */
using System;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Codify.Common.Validation;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [DataContract]
    public class MarkupPolygonPointDto
    {
        [DataMember] public MarkupPolygonPointId? MarkupPolygonPointId { get; set; }

        [DataMember] public Guid ResourceId { get; set; }

        [DataMember] [MustBeSelected] public ProjectId? ProjectId { get; set; }

        [DataMember] [MustBeSelected] public MarkupPolygonId? ParentPolygonId { get; set; }

        [DataMember] [MustBeSelected] public int? Index { get; set; }

        [DataMember] [MustBeSelected] public double? XOrPan { get; set; }

        [DataMember] [MustBeSelected] public double? YOrTilt { get; set; } 

    }
}
