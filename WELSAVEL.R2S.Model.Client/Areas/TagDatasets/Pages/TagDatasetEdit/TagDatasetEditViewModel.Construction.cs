/*
 * Sets up the tag dataset edit view model. It holds the dependencies it is built with, the state a
 * tab page reads (the loaded dataset, its editable DTO and the deleting flag), and the overrides
 * the base edit view model calls to create, load, save and delete. Creating a new dataset clears
 * Item and starts an active DTO in the current project. Receiving a loaded dataset fills Item, Dto
 * and the editable id together. Project must be set before any of these run, because the mapper,
 * the page URL and the new DTO all read from it.
 */
using Codify.Common.Utility;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetEditViewModel
{
    private readonly IPermissionChecker permissions;

    public TagDatasetEditViewModel(
        ProjectTagDatasetIconCache projectTagDatasetIconCache,
        IPermissionChecker permissions,
        NavigationManager navigationManager,
        BusyOverlayService busyOverlayService,
        PromptDialogService promptDialogService)
        : base(navigationManager, busyOverlayService, promptDialogService)
    {
        ProjectTagDatasetIconCache = projectTagDatasetIconCache;
        this.permissions = permissions;
    }

    public ITagDatasetSource TagDatasetSource { get; set; } = null!;

    public Project Project { get; set; } = null!;

    public ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; }

    public TagDataset? Item { get; private set; }

    public TagDatasetDto Dto { get; private set; } = null!;

    public bool IsDeleting { get; private set; }

    /// <summary>
    /// Editing, saving and deleting all rest on the ManageTagDatasets permission. Deleting also
    /// needs a dataset that already exists.
    /// </summary>
    public bool CanEdit => permissions.HasPermission(Permission.ManageTagDatasets);

    public override bool CanDelete => !IsNew && CanEdit;

    public override bool CanSave => CanEdit;

    public IEnumerable<ValueAndDescription<DatasetType>> DatasetTypes => ValueAndDescription<DatasetType>.ForEnum();

    public TagDatasetSettingsMapper SettingsMapper { get; } = new();

    /// <summary>
    /// A new mapper is built on every access, from the project's context.
    /// </summary>
    private TagDatasetMapper Mapper => new(Project.Context);

    protected override string EntityTypeDescription => ModelClientStrings.TagDataset;

    protected override string? EntityDisplayName => Item?.Name;

    protected override string GeneratePageUrl() =>
        $"model/projects/{Project.UrlSlug}/integrate/datasets/tags/{EditableEntityId}";

    protected override string GetPageTitle() => EntityDisplayName ?? ModelClientStrings.TagDataset;

    public Task LoadOrCreateEntityAsync() => CreateOrLoadEntityAsync();

    /// <summary>
    /// Resets all three pieces of state, so nothing from a previously loaded dataset remains.
    /// </summary>
    public override Task CreateNewEntityAsync()
    {
        Item = null;
        // A new dataset starts active and belongs to the page's project.
        Dto = new TagDatasetDto
        {
            ProjectId = Project.ProjectId,
            IsActive = true,
        };
        IsDeleting = false;

        return Task.CompletedTask;
    }

    public override Task LoadEntityAsync() => LoadLookupsAfterUpdate();

    public override Task SaveAsync() => Save();

    public override Task DeleteAsync() => DeleteTagDataset();

    /// <summary>
    /// Loads the dataset a tab page shows.
    /// </summary>
    public async Task SetTagDatasetById(int? tagDatasetId)
    {
        // The id is set before the call, so the create-or-load step works on the dataset the tab
        // asked for.
        EditableEntityId = tagDatasetId;
        await CreateOrLoadEntityAsync();
    }

    private void ReceiveItem(TagDataset item)
    {
        Item = item;
        Dto = Mapper.ToDto(item);
        // The id is taken back from the loaded dataset, which keeps it in step with Item and Dto.
        EditableEntityId = item.TagDatasetIntId;
    }
}
