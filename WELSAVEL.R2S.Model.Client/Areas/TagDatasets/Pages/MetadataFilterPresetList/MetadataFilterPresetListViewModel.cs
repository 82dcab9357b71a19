/*
 * Holds the preset list's data access for the search page. The page assigns the preset source and
 * project after injection. Delete and edit calls pass straight through to that source. The search
 * base class gets its rows from GetUnfilteredItemsAsync, which wraps every DTO the source returns.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;

public partial class MetadataFilterPresetViewModel : SearchPageViewModelBase<MetadataFilterPresetOverviewViewModel>
{
    private IMetadataFilterPresetSource metadataFilterPresetSource = default!;
    private Project project;
    private IPermissionChecker permissions;

    /// <summary>
    /// Must be assigned before any call below, or the calls hit a null source.
    /// </summary>
    public IMetadataFilterPresetSource MetadataFilterPresetSource
    {
        get => metadataFilterPresetSource;
        set => metadataFilterPresetSource = value;
    }

    public bool CanEdit => permissions.Has(Permission.ManageMetadataFilterPresets);

    public Project Project
    {
        set => project = value;
    }
    
    public async Task DeleteMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId)
    {
        await MetadataFilterPresetSource.DeleteMetadataFilterPreset(metadataFilterPresetId);
    }
    
    public async Task EditMetadataFilterPreset(MetadataFilterPresetId metadataFilterPresetId, string name, string description)
    {
        await MetadataFilterPresetSource.SaveMetadataFilterPresetSummary(metadataFilterPresetId, name, description);
    }
    
    protected override async Task<IEnumerable<MetadataFilterPresetOverviewViewModel>> GetUnfilteredItemsAsync()
    {
        var metadataFilters = await MetadataFilterPresetSource.GetAllMetadataFilters();
        // Select is lazy, so the row wrappers are only created when the caller enumerates the
        // result.
        return metadataFilters.Select(dto => new MetadataFilterPresetOverviewViewModel(dto));
    }
}
