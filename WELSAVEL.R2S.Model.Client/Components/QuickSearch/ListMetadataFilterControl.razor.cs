using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

public partial class ListMetadataFilterControl : ComponentBase
{
    /// <summary>Semaphore slim</summary>
    private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

    /// <summary>The name</summary>
    private string name;

    /// <summary>The tag dataset metadata schema ids</summary>
    private List<TagDatasetMetadataSchemaId> tagDatasetMetadataSchemaIds;

    /// <summary>The tag dataset metadata schema list option ids</summary>
    private List<TagDatasetMetadataSchemaListOptionId> searchTerm;

    /// <summary>The current project</summary>
    private Project currentProject;

    /// <summary>The data filter operator</summary>
    private DataFilterOperator dataFilterOperator;

    /// <summary>searchTermChanged</summary>
    private EventCallback<List<TagDatasetMetadataSchemaListOptionId>> searchTermChanged;

    /// <summary>searchTermChangedNoUpdate</summary>
    private EventCallback<List<TagDatasetMetadataSchemaListOptionId>> searchTermChangedNoUpdate;

    /// <summary>dataFilterOperatorChanged</summary>
    private EventCallback<DataFilterOperator> dataFilterOperatorChanged;

    /// <summary>debounceService</summary>
    private DebounceService debounceService;

    /// <summary>The search names</summary>
    private List<string> searchNames;

    /// <summary>options</summary>
    private List<TagDatasetMetadataSchemaListOption> options;

    /// <summary>The selected names</summary>
    private List<string> selectedNames;

    /// <summary>The option names</summary>
    private List<string> optionNames;

    /// <summary>The operator details</summary>
    private readonly DataFilterOperatorDetail[] operatorDetails;

    /// <summary>The previous search term</summary>
    private List<TagDatasetMetadataSchemaListOptionId> previousSearchTerm = new List<TagDatasetMetadataSchemaListOptionId>();

    /// <summary>The localizer</summary>
    private IStringLocalizer<ModelClientStrings> loc;

    /// <summary>Gets or sets the name</summary>
    [Parameter, EditorRequired]
    public string Name { get; set; }

    /// <summary>Gets or sets the identifier of the tag dataset metadata schema</summary>
    [Parameter, EditorRequired]
    public List<TagDatasetMetadataSchemaId> TagDatasetMetadataSchemaIds { get; set; }

    /// <summary>Gets or sets the search term</summary>
    [Parameter]
    public List<TagDatasetMetadataSchemaListOptionId> SearchTerm { get; set; }

    /// <summary>Gets or sets the current project</summary>
    [CascadingParameter]
    public Project CurrentProject { get; set; }

    /// <summary>Gets or sets the data filter operator</summary>
    [Parameter]
    public DataFilterOperator DataFilterOperator { get; set; }

    /// <summary>Gets or sets the search term changed</summary>
    [Parameter]
    public EventCallback<List<TagDatasetMetadataSchemaListOptionId>> SearchTermChanged { get; set; }

    /// <summary>Gets or sets the search term changed no update</summary>
    [Parameter]
    public EventCallback<List<TagDatasetMetadataSchemaListOptionId>> SearchTermChangedNoUpdate { get; set; }

    /// <summary>Gets or sets the data filter operator changed</summary>
    [Parameter]
    public EventCallback<DataFilterOperator> DataFilterOperatorChanged { get; set; }

    /// <summary>Gets or sets the search names</summary>
    private List<string> SearchNames { get; set; }

    /// <summary>Gets or sets the selected names</summary>
    private List<string> SelectedNames { get; set; }

    /// <summary>Gets or sets the option names</summary>
    public List<string> OptionNames { get; set; }

    /// <summary>Gets the operator details</summary>
    private DataFilterOperatorDetail[] OperatorDetails { get; }

    /// <summary>Gets or sets the loc</summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    /// <summary>Initializes this instance</summary>
    protected override async Task OnInitializedAsync()
    {
        // CurrentProject is cascaded and must be present before initialisation; options for all
        // the given schema ids are loaded in one call.
        var options = await CurrentProject.TagDatasetMetadataSchemas.GetTagDatasetMetadataSchemaListOptions(TagDatasetMetadataSchemaIds);
        this.options = options.ToList();
        // Names are deduplicated because one name can belong to several options, each with its own
        // id.
        OptionNames = this.options.Select(o => o.Name).Distinct().ToList();
        // SelectedNames is filled only when a non-empty SearchTerm arrives; otherwise it keeps its
        // earlier value, which is null on the first run.
        if (SearchTerm?.Any() == true)
        {
            SelectedNames = this.options.Where(o => SearchTerm.Contains(o.Id)).Select(o => o.Name).Distinct().ToList();
        }

        // The incoming term is copied before it is replaced, so the comparison below sees what the
        // parent passed; null counts as empty.
        previousSearchTerm = SearchTerm?.ToList() ?? new List<TagDatasetMetadataSchemaListOptionId>();
        // The options' own IsSelected flags decide the selection, replacing whatever SearchTerm
        // the parent supplied.
        SearchTerm = this.options.Where(o => o.IsSelected).Select(o => o.Id).ToList();
        SearchNames = this.options.Where(o => o.IsSelected).Select(o => o.Name).Distinct().ToList();
        // Renders the loaded options before awaiting the parent's callback.
        StateHasChanged();
        // SequenceEqual is order-sensitive: incoming [A, B] against selected [B, A] counts as a
        // change and notifies the parent. Equal lists raise nothing.
        if (!SearchTerm.SequenceEqual(previousSearchTerm))
        {
            await SearchTermChanged.InvokeAsync(SearchTerm);
        }
    }
}
