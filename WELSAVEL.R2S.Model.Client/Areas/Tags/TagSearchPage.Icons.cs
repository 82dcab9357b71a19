namespace WELSAVEL.R2S.Model.Client.Areas.Tags;

public partial class TagSearchPage
{
	/// <summary>
	/// Initialised with CurrentProject, so the project must be cascaded before OnInitializedAsync
	/// runs.
	/// </summary>
	[Inject]
	protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; } = null!;

	/// <summary>
	/// Loads the icons of the project's tag datasets, which the rows show.
	/// </summary>
	private Task InitializeIconCacheAsync() => ProjectTagDatasetIconCache.Initialize(CurrentProject!);
}
