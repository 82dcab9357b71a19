/*
 * World-space bounding box linked through typed ids to an asset, point cloud or component, plus
 * the point cloud's name and survey date; every member is nullable.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class BoundingBoxModel
{
    [DataMember]
    public AssetId? AssetId { get; set; }
    [DataMember]
    public PointCloudId? PointCloudId { get; set; }
    [DataMember]
    public ComponentId? ComponentId { get; set; }
    [DataMember]
    public string? PointCloudName { get; set; }
    [DataMember]
    public DateTime? PointCloudSurveyDate { get; set; }
    /// <summary>
    /// The corners are split into separate nullable axes, so any one coordinate may be absent.
    /// </summary>
    [DataMember]
    public double? MinWorldX { get; set; }
    [DataMember]
    public double? MinWorldY { get; set; }
    [DataMember]
    public double? MinWorldZ { get; set; }
    [DataMember]
    public double? MaxWorldX { get; set; }
    [DataMember]
    public double? MaxWorldY { get; set; }
    [DataMember]
    public double? MaxWorldZ { get; set; }
}
