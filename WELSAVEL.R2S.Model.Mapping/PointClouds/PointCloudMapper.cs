/*
 * Copies a point cloud's fields from its web API model onto an existing point cloud.
 */
using WELSAVEL.R2S.Model.DataTransfer.WebApi;
using WELSAVEL.R2S.Model.PointClouds;

namespace WELSAVEL.R2S.Model.Mapping.PointClouds;

public class PointCloudMapper
{
    public void CopyToModelItem(PointCloudModel dto, PointCloud pointCloud)
    {
        pointCloud.PointCloudId = dto.PointCloudId;
        pointCloud.ResourceId = dto.ResourceId;
        pointCloud.Name = dto.Name;
        pointCloud.Date = dto.Date;
        pointCloud.Path = dto.Path;
        // A new box is built rather than reused, carrying the cloud's id, name and survey date as
        // well; a null source box sets the cloud's box to null.
        pointCloud.BoundingBox = dto.BoundingBox == null
            ? null
            : new BoundingBox
            {
                PointCloudId = dto.PointCloudId,
                PointCloudName = dto.Name,
                PointCloudSurveyDate = dto.Date,
                MinWorldX = dto.BoundingBox.MinWorldX,
                MinWorldY = dto.BoundingBox.MinWorldY,
                MinWorldZ = dto.BoundingBox.MinWorldZ,
                MaxWorldX = dto.BoundingBox.MaxWorldX,
                MaxWorldY = dto.BoundingBox.MaxWorldY,
                MaxWorldZ = dto.BoundingBox.MaxWorldZ,
            };
    }
}
