/*
 * Reads, saves, creates and deletes markup polygons, and reads markup lines, through an
 * IMarkupService caller. Each expression-bodied member forwards to an async helper. The
 * MarkupMapper is built with the same context those helpers use.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteMarkupSource
{
    public RemoteMarkupSource(IProjectContext context, IServiceCaller<IMarkupService> markupService)
    {
        this.context = context;
        this.markupService = markupService;
        mapper = new MarkupMapper(context);
    }

    public Task<IEnumerable<MarkupPolygon>> GetPolygonsForAsset(Asset asset) => GetPolygonsAsync(asset);

    public Task<MarkupPolygon> GetPolygonMarkup(MarkupPolygonId markupPolygonId) => GetPolygonAsync(markupPolygonId);

    /// <summary>
    /// SaveMarkupPolygon and CreateMarkupPolygon both go through upsert helpers, but only
    /// SaveMarkupPolygon returns the resulting polygon. CreateMarkupPolygon returns a bare Task.
    /// </summary>
    public Task<MarkupPolygon> SaveMarkupPolygon(MarkupPolygon markupPolygon) => UpsertAsync(markupPolygon);

    public Task CreateMarkupPolygon(MarkupPolygon markupPolygon) => UpsertPolygonAsync(markupPolygon);

    public Task DeleteMarkupPolygon(MarkupPolygonId markupPolygonId) => DeletePolygonAsync(markupPolygonId);

    public Task<IEnumerable<MarkupLine>> GetLinesForAsset(Asset asset) => GetLinesAsync(asset);

    public Task<MarkupLine> GetLineMarkup(MarkupLineId markupLineId) => GetLineAsync(markupLineId);
}
