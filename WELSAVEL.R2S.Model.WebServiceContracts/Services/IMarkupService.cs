/*
 * Asynchronous contract for markup in a project: polygons are read singly or per asset, created,
 * saved and deleted, while lines are only read, by id or per asset.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IMarkupService
{
    Task<MarkupPolygonDto> GetPolygon(ProjectId projectId, MarkupPolygonId markupPolygonId);

    Task<IList<MarkupPolygonDto>> GetPolygons(ProjectId projectId, AssetId assetId);

    /// <summary>
    /// Create and save take only the DTO, so the project and ids travel inside it rather than as
    /// separate arguments.
    /// </summary>
    Task<MarkupPolygonDto> CreateMarkupPolygon(MarkupPolygonDto markupPolygon);

    /// <summary>
    /// Saves the polygon; faults when it was changed since it was read.
    /// </summary>
    Task<MarkupPolygonDto> SaveMarkupPolygon(MarkupPolygonDto markupPolygon);

    Task DeleteMarkupPolygon(ProjectId projectId, MarkupPolygonId markupPolygonId);

    Task<MarkupLineDto> GetLine(ProjectId projectId, MarkupLineId markupLineId);

    Task<IList<MarkupLineDto>> GetLines(ProjectId projectId, AssetId assetId);
}
