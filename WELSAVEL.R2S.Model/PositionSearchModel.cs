/*
 * Holds the position, identity and view angles of an asset location as a record implementing
 * IAssetChipModel, so two instances compare equal when their property values match. Every settable
 * property except ProjectResourceId is nullable.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using System;
using System.ComponentModel.DataAnnotations;

namespace WELSAVEL.R2S.Model
{
    public record PositionSearchModel : IAssetChipModel

    {

        public AssetId? AssetId { get; set; }

        public WELSAVEL.R2S.Core.DataTransfer.Vector3D? Position { get; set; }

        public PointCloudId? PointCloudId { get; set; }

        public string? Name { get; set; }

        public int? AnnotationId { get; set; }

        public string? AnnotationType { get; set; }

        public AssetType? AssetType { get; set; }

        /// <summary>
        /// Derived on each read: true only when AssetType is Panorama, so a null AssetType gives
        /// false.
        /// </summary>
        public bool IsSpherical => AssetType == DataTransfer.Constants.AssetType.Panorama;

        public Guid ProjectResourceId { get; set; }

        public DateTime? SurveyDate { get; set; }

        public double? Pan { get; set; }
        public double? Tilt { get; set; }
    }
}
