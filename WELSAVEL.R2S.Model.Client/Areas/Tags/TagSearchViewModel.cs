/*
 * Supplies the tag grid's rows: each search prepares the project's dataset icon cache, then
 * queries the project's tags and maps each result to a row.
 */
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.DataSource;
using WELSAVEL.R2S.Model.Client.Pages;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;
using Telerik.DataSource;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags;

public partial class TagSearchViewModel : ModelSearchPageViewModelBase<TagRowViewModel>
{
	private readonly IPermissionChecker permissions;
	private readonly ProjectTagDatasetIconCache projectTagDatasetIconCache;
	
	internal ProjectTagDatasetIconCache ProjectTagDatasetIconCache => projectTagDatasetIconCache;

	public Project Project { get; set; } = null!;

	public bool CanEdit { get; }

	protected override async Task<PagedCollection<TagRowViewModel>> SearchCoreAsync(DataSourceRequest request)
	{
		// Runs on every search, before any row is mapped.
		await ProjectTagDatasetIconCache.Initialize(Project);
		
		// The grid request becomes filter parameters read against TagRowViewModel's members.
		return (await Project.Tags.FindAll(request.ToFilterParameters<TagRowViewModel>()))
			.Transform(MapToItem);
	}
}
