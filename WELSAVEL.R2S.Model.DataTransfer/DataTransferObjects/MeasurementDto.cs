/*
 * Carries a measurement across a data contract: its identity and project, an optional parent asset
 * and camera position, optional links to an asset, a tag and a tag dataset, its type and flags,
 * and the MeasurementPointDto entries that make up its points. Every serialized member uses
 * EmitDefaultValue = false, so nulls, zeros, false and an empty Guid are dropped from the output
 * and read back as defaults.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Codify.Common.Validation;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    [DataContract]
    public class MeasurementDto
    {
        [DataMember(EmitDefaultValue = false)] public MeasurementId? MeasurementId { get; set; }

        [DataMember(EmitDefaultValue = false)] public Guid ResourceId { get; set; }

        [DataMember(EmitDefaultValue = false)] [MustBeSelected] public ProjectId? ProjectId { get; set; }

        [DataMember(EmitDefaultValue = false)] public AssetId? ParentAssetId { get; set; }

        [DataMember(EmitDefaultValue = false)] public Vector3Dto? CameraPosition { get; set; }

        [DataMember(EmitDefaultValue = false)] public AssetId? AssociatedAssetId { get; set; } 
        [DataMember(EmitDefaultValue = false)] public string? AssociatedAssetName { get; set; }

        [DataMember(EmitDefaultValue = false)] public TagId? AssociatedTagId { get; set; }
        [DataMember(EmitDefaultValue = false)] public string? AssociatedTagName { get; set; }

        [DataMember(EmitDefaultValue = false)] public TagDatasetId? AssociatedTagDatasetId { get; set; }
        /// <summary>
        /// This property lacks DataMember, so it is never serialized and holds a value only within
        /// the process that set it.
        /// </summary>
        public int? AssociatedTagDatasetIntId { get; set; }

        [DataMember(EmitDefaultValue = false)] [MustBeSelected] public string? Name { get; set; }

        [DataMember(EmitDefaultValue = false)] public string? Description { get; set; }

        [DataMember(EmitDefaultValue = false)] [MustBeSelected] public MeasurementType MeasurementType { get; set; }

        [DataMember(EmitDefaultValue = false)] public int? CreatedByUserId { get; set; }

        /// <summary>
        /// Index is a non-nullable int, and defaults are not emitted. An Index of 0 is therefore
        /// absent from the output and reads back as 0, so a missing index and index 0 look alike.
        /// </summary>
        [DataMember(EmitDefaultValue = false)] public int Index { get; set; }

        [DataMember(EmitDefaultValue = false)] public bool IsPublic { get; set; }

        [DataMember(EmitDefaultValue = false)] public bool IsLocked { get; set; }
        [DataMember(EmitDefaultValue = false)] public byte[]? RowVersion { get; set; }

        [DataMember(EmitDefaultValue = false)] public IEnumerable<MeasurementPointDto>? MeasurementPoints { get; set; }

    }
}
