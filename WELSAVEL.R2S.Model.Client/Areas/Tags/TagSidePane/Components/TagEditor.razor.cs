/*
 * Holds the state of a side-pane tag editor: the DTO being edited, the viewer the tag is placed
 * in, the project's active tag datasets, and flags for loading, saving, validation and position
 * editing. LoadLookups fills the dataset list from the icon cache, and the icon and colour
 * properties look up the chosen dataset id in that cache. SaveAsync copies the DTO onto a new
 * model tag through the mapper, may add an image hotspot from the selection tool's pan and tilt,
 * then reports the new id through OnSave, with failures routed through ErrorService.
 */
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components.PointSelection;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagEditor : ComponentBase
{
    private int? previousViewerHashCode;
    private TagDto? dto;
    private TagId? tagId;
    private bool isLoading;
    private bool loadFailed;
    private TagPlacementOptionEnum tagPositionOption;

    private PointSelectionTool pointSelectionTool;

    private TagMapper mapper;

    private ThreeViewer minimapViewer;
    private ThreeViewer viewer;
    private ErrorService errorService;
    private ProjectTagDatasetIconCache projectTagDatasetIconCache;
    private Project currentProject;
    private Action<TagId> onSave;
    private Action onCancel;
    private bool isEditingPosition;
    private IList<TagDataset> tagDatasetLookup;
    private bool hasFailedValidation;
    private IStringLocalizer<ModelClientStrings> loc;

    [MustBeValid]
    public TagDto Dto { get => dto; set => dto = value; }
    [Parameter]
    public TagId? TagId { get => tagId; set => tagId = value; }

    public int? TagDatasetIdInt { get; set; }
    /// <summary>
    /// True when no TagId parameter was given.
    /// </summary>
    public bool IsNew => !TagId.HasValue;

    public bool CanEdit { get; private set; }

    /// <summary>
    /// True only once loading has finished without failure; CanSave also needs CanEdit.
    /// </summary>
    public bool HasCreatedOrLoadedEntity => !isLoading && !loadFailed;

    public bool IsSaving { get; set; }
    public bool CanSave => CanEdit && HasCreatedOrLoadedEntity;

    /// <summary>
    /// For now the only option is CanBePositionedIn3DSpace. Others are for the future when annotations can be positioned on a user-defined plane 
    /// </summary>
    public TagPlacementOptionEnum TagPositionOption { get => tagPositionOption; private set => tagPositionOption = value; }
    public PointSelectionTool PointSelectionTool { get => pointSelectionTool; set => pointSelectionTool = value; }

    [Parameter]
    public ThreeViewer MinimapViewer { get => minimapViewer; set => minimapViewer = value; }
    [Parameter, EditorRequired]
    public ThreeViewer Viewer { get => viewer; set => viewer = value; }

    [Inject]
    private ErrorService ErrorService { get => errorService; set => errorService = value; }

    [Inject]
    protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get => projectTagDatasetIconCache; set => projectTagDatasetIconCache = value; }

    [CascadingParameter]
    public Project CurrentProject { get => currentProject; set => currentProject = value; }


    [Parameter, EditorRequired]
    public Action<TagId> OnSave { get => onSave; set => onSave = value; }

    [Parameter, EditorRequired]
    public Action OnCancel { get => onCancel; set => onCancel = value; }

    /// <summary>
    /// FirstOrDefault yields null when TagDatasetIdInt is null or not among the active datasets, so
    /// the getter throws; for example, with active ids 3 and 5 and TagDatasetIdInt 4 it throws.
    /// </summary>
    public string IconResourceName => TagDatasets.Select(x => (int?)x.TagDatasetId.Value).FirstOrDefault(x => x == TagDatasetIdInt) is null 
        ? throw new InvalidOperationException("Unable to find the icon for the current dataset, please choose another.")
        : ProjectTagDatasetIconCache.GetIconUrl(new TagDatasetId(TagDatasetIdInt!.Value));

    /// <summary>
    /// Single searches all of the project's datasets, not only active ones, and throws if none or
    /// more than one match TagDatasetIdInt.
    /// </summary>
    public int IconFillColour => ProjectTagDatasetIconCache.ProjectTagDatasetLookup[CurrentProject.ProjectId].Single(x => (int?)x.TagDatasetId.Value == TagDatasetIdInt).FillColour;

    public bool IsEditingPosition { get => isEditingPosition; set => isEditingPosition = value; }

    public IEnumerable<TagDataset> TagDatasets => tagDatasetLookup;

    public string InvalidClass => HasFailedValidation ? "invalid" : string.Empty;

    public bool HasFailedValidation { get => hasFailedValidation; set => hasFailedValidation = value; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get => loc; set => loc = value; }

    private async Task LoadLookups()
    {
        // The cache must be initialised for the project before its lookups are indexed by project
        // id below.
        await ProjectTagDatasetIconCache.Initialize(CurrentProject);
        var validIds = ProjectTagDatasetIconCache.ProjectActiveTagDatasetLookup[CurrentProject.ProjectId];
        var dss = ProjectTagDatasetIconCache.ProjectTagDatasetLookup[CurrentProject.ProjectId];
        // Keeps datasets that have an id and are in the project's active set, sorted by name; this
        // list backs TagDatasets.
        tagDatasetLookup = dss.Where(x => x.TagDatasetId.HasValue && validIds.Contains(x.TagDatasetId.Value)).OrderBy(x => x.Name).ToList();
    }


    private async Task SaveAsync()
    {
        // Clears the previous failure so the invalid class is not shown during this attempt.
        HasFailedValidation = false;
        IsSaving = true;
        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            // The saved entity returned by CreateTag supplies the tag id used for the hotspot and
            // OnSave.
            var newEntity = await CurrentProject.Tags.CreateNew();

            mapper.CopyToModelItem(Dto, newEntity);

            var savedEntity = await CurrentProject.Tags.CreateTag(newEntity);

            // A hotspot is added only for non-3D placement options and only when both pan and tilt
            // were picked.
            if (TagPositionOption != TagPlacementOptionEnum.CanBePositionedIn3DSpace
                && PointSelectionTool.Pan != null && PointSelectionTool.Tilt != null)
            {
                // If here as the position option are 2D on image, then set add 2d content.
                var newTagHotspot = await CurrentProject.TagHotspots.CreateNew();
                newTagHotspot.ProjectId = CurrentProject.ProjectId;
                newTagHotspot.TagId = savedEntity.TagId;
                newTagHotspot.ParentAssetId = Viewer.Asset.AssetId!.Value;
                newTagHotspot.XOrPan = PointSelectionTool.Pan!.Value;
                newTagHotspot.YOrTilt = PointSelectionTool.Tilt!.Value;

                await CurrentProject.TagHotspots.CreateTagHotspot(newTagHotspot);

            }

            // Ends point selection before the saved id is handed to the caller.
            await PointSelectionTool?.Cancel();
            OnSave?.Invoke(savedEntity.TagId!.Value);

        }, ex =>
        {
            // On failure the editor stays open with the invalid class shown and saving re-enabled.
            HasFailedValidation = true;
            IsSaving = false;
        });
    }
}
