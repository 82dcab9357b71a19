/*
 * Sets up the general tab's view model for one tag. It holds the state the page reads (the tag,
 * its editable DTO, the tagged assets, the dataset settings and the dataset lookup) and the
 * overrides the base edit view model calls. Creating, loading, saving and deleting are forwarded
 * to other members of this class. A loaded tag fills Item, Dto and the editable id together.
 * Project must be set first, because the mapper, the project id and the page URL all read from it.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit;

public partial class TagEditGeneralViewModel
{
    /// <summary>
    /// Starts empty, so TagDatasetLookup is never null before the lookups load.
    /// </summary>
    private IList<TagDataset> tagDatasetLookup = new List<TagDataset>();

    public TagEditGeneralViewModel(
        NavigationManager navigationManager,
        BusyOverlayService busyOverlayService,
        PromptDialogService promptDialogService)
        : base(navigationManager, busyOverlayService, promptDialogService)
    {
    }

    public ITagSource TagSource { get; set; } = null!;

    public Project Project { get; set; } = null!;

    public ProjectId ProjectId => Project.ProjectId;

    public Tag? Item { get; private set; }

    public TagDto Dto { get; private set; } = null!;

    public bool IsDeleting { get; private set; }

    public IList<TaggedAsset> Assets { get; private set; } = new List<TaggedAsset>();

    public TagDatasetSettings? TagDatasetSettings { get; private set; }

    public IList<TagDataset> TagDatasetLookup => tagDatasetLookup;

    /// <summary>
    /// Deleting depends only on the tag already existing.
    /// </summary>
    public override bool CanDelete => !IsNew;

    /// <summary>
    /// A new mapper is built on every access, for the current project.
    /// </summary>
    private TagMapper Mapper => new(Project.ProjectId);

    protected override string EntityTypeDescription => ModelClientStrings.Tag;

    protected override string? EntityDisplayName => Item?.Name;

    /// <summary>
    /// EditableEntityId is read with !, so this is meant to be called once the tag has an id.
    /// </summary>
    protected override string GeneratePageUrl() => ModelRoutes.GetTagEditGeneralRoute(Project.UrlSlug, EditableEntityId!.Value);

    protected override string GetPageTitle() => EntityDisplayName ?? ModelClientStrings.Tag;

    public Task LoadOrCreateEntityAsync() => CreateOrLoadEntityAsync();

    public Task InitializeAssetList() => LoadAssets();

    public override Task CreateNewEntityAsync() => PrepareNewTag();

    public override Task LoadEntityAsync() => LoadLookupsAfterUpdate();

    public override Task SaveAsync() => Save();

    public override Task DeleteAsync() => DeleteTag();

    private Task LoadLookups() => LoadTagDatasetLookup();

    private void ReceiveItem(Tag item)
    {
        Item = item;
        Dto = Mapper.ToDto(item);
        // The id comes back from the loaded tag, which keeps it in step with Item and Dto.
        EditableEntityId = item.TagIntId;
    }
}
