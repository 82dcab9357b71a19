/*
 * Holds an asset view's default camera settings: default and reference angles, field of view and
 * tilt in radians, zoom percent and a default X and Y position. The id and resource id are
 * non-nullable and, like all members here, are always serialized.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Codify.Common.Results;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class AssetViewDto
{
    [DataMember]
    public AssetViewId AssetViewId { get; set; }

    [DataMember]
    public Guid ResourceId { get; set; }

    [DataMember]
    public float? DefaultAngleRadians { get; set; }

    [DataMember]
    public float? ReferenceAngleRadians { get; set; }

    [DataMember]
    public float? DefaultFovRadians { get; set; }

    [DataMember]
    public float? DefaultTiltRadians { get; set; }

    [DataMember]
    public float? DefaultZoomPercent { get; set; }

    [DataMember]
    public double? DefaultPositionX { get; set; }

    [DataMember]
    public double? DefaultPositionY { get; set; }
}
