/*
 * Code-behind for a string metadata filter with autocomplete, offering only the equal and
 * not-equal operators. While the user types into SelectedValue, each autocomplete read queries the
 * current project's tag options across the given metadata schema ids. Only the newest query may
 * fill the dropdown, so late responses are dropped. OnFilter sends a copy of the chosen search
 * terms to the parent.
 */
using WELSAVEL.R2S.Core.DataTransfer.Utilities;
using WELSAVEL.R2S.Core.Client.DataSource;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using ComponentTelerik = Telerik.Blazor.Components;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

public partial class StringMetadataFilterControl
{
    [Parameter, EditorRequired]
    public string Name { get; set; }

    [Parameter, EditorRequired]
    public IList<TagDatasetMetadataSchemaId> TagDatasetMetadataSchemaIds { get; set; }

    [Parameter]
    public List<string> SearchTerm { get; set; }

    [Parameter]
    public DataFilterOperator DataFilterOperator { get; set; }

    [Parameter]
    public EventCallback<List<string>> SearchTermChanged { get; set; }

    /// <summary>
    /// SearchTerm Changed Without requerying values
    /// </summary>
    [Parameter]
    public EventCallback<List<string>> SearchTermChangedNoUpdate { get; set; }


    [Parameter]
    public EventCallback<DataFilterOperator> DataFilterOperatorChanged { get; set; }

    /// <summary>
    /// Supplied by an ancestor component; the autocomplete read uses it to reach the project's
    /// tags.
    /// </summary>
    [CascadingParameter]
    public Project CurrentProject { get; set; }

    private List<string> searchTerm;

    public string SelectedValue { get; set; }

    private int searchVersion;

    /// <summary>
    /// Rebuilt on each access: keeps only IsEqualTo and IsNotEqualTo, labels each with the
    /// localized string keyed by its string value, and orders them by descending enum value.
    /// </summary>
    private DataFilterOperatorDetail[] OperatorDetails => EnumHelper.GetValues<DataFilterOperator>()
            .Where(x => x == Core.DataTransfer.Filtering.DataFilterOperator.IsEqualTo || x == Core.DataTransfer.Filtering.DataFilterOperator.IsNotEqualTo)
            .Select(x => new DataFilterOperatorDetail(x, Loc[x.ToStringValue()]))
            .OrderByDescending(x => x.Operator)
            .ToArray();


    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    async Task OnAutocompleteRead(AutoCompleteReadEventArgs args)
    {
        // Blank input skips the query and leaves args.Data unset.
        if (!string.IsNullOrWhiteSpace(SelectedValue))
        {
            // Ignores the component's paging and always asks for the first page of at most 2000
            // suggestions.
            args.Request.Page = 1;
            args.Request.PageSize = 2000;

            // Each read takes a new number; if read A gets 1 and read B starts and gets 2 before A
            // returns, searchVersion is 2 when A resumes, so A's results are discarded and cannot
            // overwrite B's.
            searchVersion++;
            var version = searchVersion;

            var datas = await CurrentProject.Tags.FindAllOptionsForMetadataIds(TagDatasetMetadataSchemaIds, args.Request.ToFilterParameters<MetadataAutocompleteSuggestionDto<string>>());
            if (searchVersion == version)
            {
                args.Data = datas;
            }

            StateHasChanged();
        }
    }

    async Task OnFilter()
    {
        // ToList gives the parent its own copy of the terms; SearchTerm must be non-null here.
        await SearchTermChanged.InvokeAsync(SearchTerm.ToList());
    }
}
