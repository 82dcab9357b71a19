/*
 * Markup storage for assets. Polygons can be listed per asset, read, saved, created and deleted,
 * while lines can only be listed and read. Saving returns the polygon; creating returns nothing.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

public interface IMarkupSource
{
    Task<IEnumerable<MarkupPolygon>> GetPolygonsForAsset(Asset asset);
    Task<MarkupPolygon> GetPolygonMarkup(MarkupPolygonId markupPolygonId);
    Task<MarkupPolygon> SaveMarkupPolygon(MarkupPolygon markupPolygon);
    Task CreateMarkupPolygon(MarkupPolygon markupPolygon);
    Task DeleteMarkupPolygon(MarkupPolygonId markupPolygonId);
    Task<IEnumerable<MarkupLine>> GetLinesForAsset(Asset asset);
    Task<MarkupLine> GetLineMarkup(MarkupLineId markupLineId);
}
