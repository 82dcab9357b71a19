/*
 * Blazor component that loads the given asset's metadata through the injected view model when it
 * initialises, then sorts and refreshes the Telerik grid that shows it. These steps run strictly
 * one after another, so the grid is touched only after Metadata holds the asset's list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Assets.Metadata;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Source;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.DataSource;

namespace WELSAVEL.R2S.Model.Client.Components.AssetMetadataViewer;

public partial class AssetMetadataViewer : ComponentBase
{
    [EditorRequired]
    [Parameter]
    public Assets.Asset Asset { get; set; }

    [Inject]
    public AssetMetadataViewModel ViewModel { get; set; }

    [CascadingParameter]
    public Project CurrentProject { get; set; }

    public TelerikGrid<AssetMetadata> Grid { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    #region Overrides of ComponentBase

    protected override async Task OnInitializedAsync()
    {
        // Asset is an editor-required parameter and is passed on unchanged.
        await ViewModel.LoadMetadataAsync(Asset);
        await SortGrid();
        await RefreshGrid();
    }

    #region Grid Methods

    /// <summary>
    /// Sets the grid to a single ascending sort on the Name column; does nothing while no grid
    /// reference is held.
    /// </summary>
    private async Task RefreshGrid()
    {
        if (Grid != null)
        {
            // The new state object carries only this sort descriptor.
            await Grid.SetStateAsync(new GridState<AssetMetadata>() { SortDescriptors = new List<SortDescriptor>() { new SortDescriptor() { Member = "Name", SortDirection = ListSortDirection.Ascending } } });
        }
    }

    #endregion

    #endregion
}
