/*
 * Reads and writes markup lines and polygons through a remote markup web service. Each call goes
 * through markupService, and most are scoped to the ProjectId taken from context. The mapper turns
 * model items into DTOs for writes. For reads, it fills a new model item, bound to context, from
 * each returned DTO.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteMarkupSource : IMarkupSource
{
	private readonly IProjectContext context;
	private readonly Codify.Common.WebServices.IServiceCaller<WELSAVEL.R2S.Model.WebServiceContracts.Services.IMarkupService> markupService;
	private readonly MarkupMapper mapper;
	/// <summary>
	/// Only sends the create call and writes nothing back into markupPolygon, unlike UpsertAsync,
	/// which refills it from the saved DTO.
	/// </summary>
	public Task UpsertPolygonAsync(MarkupPolygon markupPolygon) =>
		this.markupService.CallAsync(
			service => service.CreateMarkupPolygon(
				this.mapper.ToDto(markupPolygon)));
	public Task DeletePolygonAsync(MarkupPolygonId markupPolygonId) =>
		this.markupService.CallAsync(service =>
			service.DeleteMarkupPolygon(
				this.context.ProjectId,
				markupPolygonId));
	public async Task<MarkupLine> GetLineAsync(MarkupLineId markupLineId)
	{
		MarkupLineDto markupLineDto = await this.markupService.CallAsync(service =>
			service.GetLine(this.context.ProjectId, markupLineId));
		MarkupLine markupLine = new MarkupLine(this.context);
		this.mapper.CopyToModelItem(markupLineDto, markupLine);
		return markupLine;
	}
	public async Task<IEnumerable<MarkupLine>> GetLinesAsync(Asset asset)
	{
		// A null asset, or one without an AssetId, returns an empty sequence without calling the
		// service.
		if (asset?.AssetId == null)
		{
			return Enumerable.Empty<MarkupLine>();
		}
		return (await this.markupService.CallAsync(service =>
			service.GetLines(this.context.ProjectId, asset.AssetId.Value)))
			.Select(dto => this.mapper.CopyToModelItem(dto, new MarkupLine(this.context)))
			.ToList();
	}
	public async Task<MarkupPolygon> GetPolygonAsync(MarkupPolygonId markupPolygonId)
	{
		MarkupPolygonDto markupPolygonDto = await this.markupService.CallAsync(service =>
			service.GetPolygon(this.context.ProjectId, markupPolygonId));
		MarkupPolygon markupPolygon = new MarkupPolygon(this.context);
		this.mapper.CopyToModelItem(markupPolygonDto, markupPolygon);
		return markupPolygon;
	}
	public async Task<IEnumerable<MarkupPolygon>> GetPolygonsAsync(Asset asset)
	{
		if (asset?.AssetId == null)
		{
			return Enumerable.Empty<MarkupPolygon>();
		}
		return (await this.markupService.CallAsync(service =>
			service.GetPolygons(this.context.ProjectId, asset.AssetId.Value)))
			.Select(dto => this.mapper.CopyToModelItem(dto, new MarkupPolygon(this.context)))
			.ToList();
	}
	public async Task<MarkupPolygon> UpsertAsync(MarkupPolygon markupPolygon)
	{
		MarkupPolygonDto dto = await this.markupService.CallAsync(service =>
			service.SaveMarkupPolygon(this.mapper.ToDto(markupPolygon)));
		// Copies the service's saved DTO back into the caller's instance, so the returned object
		// is the same one passed in.
		this.mapper.CopyToModelItem(dto, markupPolygon);
		return markupPolygon;
	}
}
