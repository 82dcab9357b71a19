/*
 * Describes a drawn markup line as a data contract. It has a colour and line width, and a head and
 * a tail end, each with a coordinate pair and its own arrow visibility and size. It also has an
 * optional stacking order and optional links to a project, parent asset, associated asset and tag.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Text.Json;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class MarkupLineDto
{
    [DataMember] public MarkupLineId? MarkupLineId { get; set; }
    [DataMember] public Guid ResourceId { get; set; }
    [DataMember] public int Colour { get; set; }
    [DataMember] public int LineWidth { get; set; }
    [DataMember] public bool IsHeadArrowVisible { get; set; }
    /// <summary>
    /// Arrow width and length are stored separately from the visibility flags, so they keep their
    /// values when an arrow is hidden.
    /// </summary>
    [DataMember] public double HeadXOrPan { get; set; }
    [DataMember] public double HeadYOrTilt { get; set; }
    [DataMember] public int HeadArrowWidth { get; set; }
    [DataMember] public int HeadArrowLength { get; set; }
    [DataMember] public bool IsTailArrowVisible { get; set; }
    [DataMember] public double TailXOrPan { get; set; }
    [DataMember] public double TailYOrTilt { get; set; }
    [DataMember] public int TailArrowWidth { get; set; }
    [DataMember] public int TailArrowLength { get; set; }
    [DataMember] public int? ZIndex { get; set; }
    [DataMember] public ProjectId? ProjectId { get; set; }
    [DataMember] public AssetId? ParentAssetId { get; set; }
    [DataMember] public AssetId? AssociatedAssetId { get; set; }
    [DataMember] public TagId? AssociatedTagId { get; set; }

    /// <summary>
    /// Members use the default DataMember setting, so unlike the hotspot and extension property
    /// contracts, null ids and a null RowVersion are still written out.
    /// </summary>
    [DataMember] public byte[] RowVersion { get; set; }
}
