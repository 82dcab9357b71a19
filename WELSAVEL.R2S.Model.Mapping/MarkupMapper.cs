/*
 * Converts markup polygons to and from DTOs, and fills markup lines from DTOs. Model points are
 * created against the project context held from construction, while DTO points take their project
 * ID from the parent polygon. Copies into the model write into the object passed in and return
 * that same object.
 */
using System.Linq;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Mapping;

/// <summary>
/// Maps markup polygons (with their points) and markup lines.
/// </summary>
public class MarkupMapper
{
    /// <summary>
    /// Project context handed to every MarkupPolygonPoint this mapper creates.
    /// </summary>
    private readonly IProjectContext context;

    public MarkupMapper(IProjectContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// A null point list stays null in the DTO and an empty list stays empty; points are sent in
    /// the model's list order, each with its own Index.
    /// </summary>
    public MarkupPolygonDto ToDto(MarkupPolygon polygon)
    {
        // Each point's ProjectId is the polygon's ProjectId, not a value read from the point.
        return new MarkupPolygonDto
        {
            MarkupPolygonId = polygon.MarkupPolygonId,
            ResourceId = polygon.ResourceId,
            ProjectId = polygon.ProjectId,
            ParentAssetId = polygon.ParentAssetId,
            AssociatedAssetId = polygon.AssociatedAssetId,
            AssociatedAssetName = polygon.AssociatedAssetName,
            AssociatedTagId = polygon.AssociatedTagId,
            AssociatedTagName = polygon.AssociatedTagName,
            AssociatedTagDatasetId = polygon.AssociatedTagDatasetId,
            Name = polygon.Name,
            Description = polygon.Description,
            LineColour = polygon.LineColour,
            MarkupType = polygon.MarkupType,
            CreatedByUserId = polygon.CreatedByUserId,
            ZIndex = polygon.ZIndex,
            IsPublic = polygon.IsPublic,
            IsLocked = polygon.IsLocked,
            RowVersion = polygon.RowVersion,
            PolygonPoints = polygon.PolygonPoints?
                .Select(point => new MarkupPolygonPointDto
                {
                    MarkupPolygonPointId = point.MarkupPolygonPointId,
                    ResourceId = point.ResourceId,
                    ProjectId = polygon.ProjectId,
                    ParentPolygonId = point.ParentPolygonId,
                    Index = point.Index,
                    XOrPan = point.XOrPan,
                    YOrTilt = point.YOrTilt,
                })
                .ToList(),
        };
    }

    /// <summary>
    /// Replaces the polygon's point list with new point objects rather than updating the old ones,
    /// so earlier point objects are no longer in its list.
    /// </summary>
    public MarkupPolygon CopyToModelItem(MarkupPolygonDto dto, MarkupPolygon polygon)
    {
        // Points are sorted by Index, keeping DTO order for equal values: indices 2, 0, 1 give
        // model order 0, 1, 2. A null DTO list becomes an empty list, so the model list is never
        // null after this call.
        polygon.PolygonPoints = dto.PolygonPoints?
            .OrderBy(point => point.Index)
            .Select(point => new MarkupPolygonPoint(context)
            {
                MarkupPolygonPointId = point.MarkupPolygonPointId,
                ResourceId = point.ResourceId,
                ParentPolygonId = point.ParentPolygonId,
                Index = point.Index,
                XOrPan = point.XOrPan,
                YOrTilt = point.YOrTilt,
            })
            .ToList() ?? new List<MarkupPolygonPoint>();
        // ProjectId is not copied from the DTO; the polygon keeps whatever value it already has.
        polygon.MarkupPolygonId = dto.MarkupPolygonId;
        polygon.ResourceId = dto.ResourceId;
        polygon.ParentAssetId = dto.ParentAssetId;
        polygon.AssociatedAssetId = dto.AssociatedAssetId;
        polygon.AssociatedAssetName = dto.AssociatedAssetName;
        polygon.AssociatedTagId = dto.AssociatedTagId;
        polygon.AssociatedTagName = dto.AssociatedTagName;
        polygon.AssociatedTagDatasetId = dto.AssociatedTagDatasetId;
        polygon.Name = dto.Name;
        polygon.Description = dto.Description;
        polygon.LineColour = dto.LineColour;
        polygon.MarkupType = dto.MarkupType;
        polygon.CreatedByUserId = dto.CreatedByUserId;
        polygon.ZIndex = dto.ZIndex;
        polygon.IsPublic = dto.IsPublic;
        polygon.IsLocked = dto.IsLocked;
        polygon.RowVersion = dto.RowVersion;
        return polygon;
    }

    /// <summary>
    /// Copies every line field, head and tail arrow settings included, and returns the same line so
    /// the call can be chained.
    /// </summary>
    public MarkupLine CopyToModelItem(MarkupLineDto dto, MarkupLine line)
    {
        line.MarkupLineId = dto.MarkupLineId;
        line.ResourceId = dto.ResourceId;
        line.ParentAssetId = dto.ParentAssetId;
        line.AssociatedAssetId = dto.AssociatedAssetId;
        line.AssociatedTagId = dto.AssociatedTagId;
        line.Colour = dto.Colour;
        line.LineWidth = dto.LineWidth;
        line.IsHeadArrowVisible = dto.IsHeadArrowVisible;
        line.HeadXOrPan = dto.HeadXOrPan;
        line.HeadYOrTilt = dto.HeadYOrTilt;
        line.HeadArrowWidth = dto.HeadArrowWidth;
        line.HeadArrowLength = dto.HeadArrowLength;
        line.IsTailArrowVisible = dto.IsTailArrowVisible;
        line.TailXOrPan = dto.TailXOrPan;
        line.TailYOrTilt = dto.TailYOrTilt;
        line.TailArrowWidth = dto.TailArrowWidth;
        line.TailArrowLength = dto.TailArrowLength;
        line.ZIndex = dto.ZIndex;
        line.RowVersion = dto.RowVersion;
        return line;
    }
}
