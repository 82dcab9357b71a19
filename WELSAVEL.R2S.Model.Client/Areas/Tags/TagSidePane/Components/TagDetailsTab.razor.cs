/*
 * Shows the details of one tag in a side pane and handles the actions taken on it. Parameter
 * changes trigger UpdateTagData, which loads the tag's tagged assets and, if the tag has a
 * position, the point clouds at that position. Other handlers archive the tag, store a 3D position
 * or 2D hotspot chosen with PointSelectionTool, open the annotation or measurement panes in create
 * mode, and navigate to clicked assets or measurements. Most changes end by reloading through
 * UpdateTagData and refreshing the viewer's tags.
 */
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Annotations;
using WELSAVEL.R2S.Model.Client.Areas.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Measurements;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.PointSelection;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.PointClouds;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.Interface;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using PNextThreeLoader.Objects;
using System.Diagnostics.CodeAnalysis;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagDetailsTab : ComponentBase
{
    /// <summary>
    /// Id of the tag whose data was last loaded by UpdateTagData. OnParametersSetAsync compares
    /// against it to decide whether to reload.
    /// </summary>
    private TagId tagId;

    [Inject] public NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    public SecurityContext Security { get; set; } = null!;

    [CascadingParameter] public Project CurrentProject { get; set; } = null!;
    [Parameter, EditorRequired] public Tag CurrentTag { get; set; } = null!;
    [Parameter, EditorRequired] public TagDataset TagDataset { get; set; } = null!;
    [Parameter, EditorRequired] public TagDatasetSettings TagDatasetSettings { get; set; } = null!;
    [Parameter, EditorRequired] public Func<ViewMode?> GetViewMode { get; set; } = null!;
    [Parameter, EditorRequired] public ProjectAssetClassIconCache ProjectAssetClassIconCache { get; set; } = null!;
    [Parameter, EditorRequired] public bool IsHierarchical { get; set; }

    [Parameter, EditorRequired] public ThreeViewer Viewer { get; set; } = null!;
    [Parameter, EditorRequired] public ThreeViewer MinimapViewer { get; set; } = null!;
    [Parameter, EditorRequired] public AnnotationsSidePane AnnotationsSidePane { get; set; }
    [Parameter, EditorRequired] public MeasurementSidePane MeasurementSidePane { get; set; }
    [Parameter, EditorRequired] public EventCallback TagArchived { get; set; }
    [Parameter, EditorRequired] public EventCallback<TagId?> ChangeTag { get; set; }
    [Parameter, EditorRequired] public bool ChildrenListStartsOpen { get; set; }
    [Parameter, EditorRequired] public bool AnnotationsListStartsOpen { get; set; }

    private ModalManager modalManager = null!;
    /// <summary>
    /// Backed by modalManager, so reads through the property or the field see the same instance.
    /// </summary>
    [Inject] public ModalManager ModalManager { get => modalManager; set => modalManager = value; }
    [Inject] public PromptDialogService PromptDialogService { get; set; } = null!;
    [Inject] public virtual IFeatureFlags Features { get; set; } = null!;


    public PointSelectionTool PointSelectionTool { get; set; }
    public bool IsModalModeEnabled => ModalManager.IsModalModeEnabled;
    public IList<TaggedAsset> TaggedAssets { get; set; } = null!;
    public bool IsLoading { get; set; }
    public bool IsEditingPosition { get; set; }
    public PointCloud PointCloud { get; set; } = null!;
    /// <summary>
    /// Decides the branch taken in OnPositionSet. A 3D position is stored only for
    /// CanBePositionedIn3DSpace; the other values use the 2D hotspot path.
    /// </summary>
    public TagPlacementOptionEnum TagPositionOption { get; private set; } = TagPlacementOptionEnum.NotSpecified;

    private string? positionConfirmationText { get; set; }

    /// <summary>
    /// All three flags use the same test: a current tag and a dataset are both present.
    /// </summary>
    public bool CanAddMeasurements => CurrentTag != null && TagDataset is not null;
    public bool CanAddMeasurementArea => CurrentTag != null && TagDataset is not null;
    public bool CanAddAnnotations => CurrentTag != null && TagDataset is not null;
    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // Skips the reload when only other parameters changed, so TaggedAssets and PointCloud stay
        // as loaded for the same tag.
        if (tagId.Equals(CurrentTag.TagId)) return;
        
        await UpdateTagData();
    }

    /// <summary>
    /// The view mode is read when the click happens, through the GetViewMode callback.
    /// </summary>
    private async Task OnChildTagClicked(ITagCard tag)
        => await TagPositionHelper.NavigateToClosestAssetLookingAtTag(
                                                         tag,
                                                         CurrentProject,
                                                         GetViewMode.Invoke(),
                                                         NavigationManager);

    private async Task ArchiveAsync()
    {
        // The flag covers both the confirmation dialog and the delete. It is cleared afterwards
        // whether or not the user confirmed.
        isArchiveInProgress = true;

        var confirmed = await PromptDialogService.ShowWarningMessageBoxAsync(
            ModelClientStrings.Archive,
            ModelClientStrings.ArchiveConfirmationText,
            ModelClientStrings.Archive,
            DialogButtonClass.Danger);

        // The tag is deleted before TagArchived is raised, so the parent is only notified once the
        // delete has finished.
        if (confirmed)
        {
            await CurrentProject.Tags.DeleteTag(CurrentTag);
            await TagArchived.InvokeAsync();
        }

        isArchiveInProgress = false;
    }

    private async Task OnPositionSet(Vector3D? position)
    {
        if (TagPositionOption == TagPlacementOptionEnum.CanBePositionedIn3DSpace)
        {
            // A null position clears the stored 3D position rather than setting one.
            if (position.HasValue)
                await CurrentProject.Tags.SetPosition(CurrentTag.TagId!.Value, position.Value);
            else
                await CurrentProject.Tags.RemovePosition(CurrentTag.TagId!.Value);

            // This runs before CurrentTag.Position is overwritten below, so it tests the tag's
            // previous position. Hotspots on positioned assets are deleted only when the tag had
            // no position and has tagged assets.
            if (CurrentTag.Position is null && TaggedAssets.Any())
                await CurrentProject.TagHotspots.DeleteHotspotsOnPositionedAssets(CurrentProject.ProjectId, CurrentTag.TagId!.Value);

            CurrentTag.Position = position;
        }
        else
        {
            // The 2D path builds a hotspot on the asset currently open in Viewer, using pan and
            // tilt from PointSelectionTool. The hotspot is created even when pan or tilt is
            // missing.
            var tagHotspot = await CurrentProject.TagHotspots.CreateNew();
            tagHotspot.ProjectId = CurrentProject.ProjectId;
            tagHotspot.TagId = tagId;
            tagHotspot.ParentAssetId = Viewer.Asset.AssetId!.Value;
            tagHotspot.XOrPan = PointSelectionTool.Pan;
            tagHotspot.YOrTilt = PointSelectionTool.Tilt;

            // The hotspot is saved only when both pan and tilt are set.
            if (PointSelectionTool.Pan.HasValue && PointSelectionTool.Tilt.HasValue)
            {
                // CanBeLabelledIn2DSpace creates a new hotspot and CanBeRelabelledIn2DSpace moves
                // the existing one. Any other option saves nothing.
                if (TagPositionOption == TagPlacementOptionEnum.CanBeLabelledIn2DSpace)
                    await CurrentProject.TagHotspots.CreateTagHotspot(tagHotspot);
                else if (TagPositionOption == TagPlacementOptionEnum.CanBeRelabelledIn2DSpace)
                    await CurrentProject.TagHotspots.MoveTagHotspot(tagHotspot);
            }
        }

        // The tag's data is reloaded before the viewer redraws its tags.
        await UpdateTagData();
        await Viewer.UpdateTags();
    }

    private async Task CreateAnnotation()
    {
        // If the annotations pane is closed, it is opened and given a fixed 200 ms before create
        // mode is requested.
        if (AnnotationsSidePane.Panel?.IsOpen != true)
        {
            AnnotationsSidePane.Open();
            await Task.Delay(200);
        }

        // The second argument is true only when the dataset type is Inspection.
        await AnnotationsSidePane.OpenInCreateMode(CurrentTag, TagDataset?.DatasetType == DatasetType.Inspection);
    }

    private async Task CreatePointMeasurement()
    {
        await CreateMeasurement(MeasurementType.Point);
    }

    private async Task CreateDistanceMeasurement()
    {
        await CreateMeasurement(MeasurementType.Linear);
    }

    private async Task CreateAreaMeasurement()
    {
        await CreateMeasurement(MeasurementType.Area);
    }

    private async Task CreateMeasurement(MeasurementType measurementType)
    {
        // Same pattern as CreateAnnotation but with a 300 ms wait. ToggleVisibility is only called
        // when the panel is closed, so here it opens it.
        if(!MeasurementSidePane.Panel.IsOpen) {
            await MeasurementSidePane.ToggleVisibility();
            await Task.Delay(300);
        }

        await MeasurementSidePane.OpenInCreateMode(measurementType, CurrentTag);
    }

    private async Task OnAnnotationClicked(IAssetChipModel annotationCard)
    {
        // In modal mode, chip clicks are ignored unless the modal options allow asset chips.
        if (ModalManager.IsModalModeEnabled && !ModalManager.ModalModeOptions.AssetChip) return;

        MeasurementType type = default;
        // A chip whose AnnotationType parses as a MeasurementType is treated as a measurement. Any
        // other chip is treated as a plain annotation on an asset.
        if (SerializationUtility.TryEnumFromString(annotationCard.AnnotationType, ref type))
        {
            var measurement = await Viewer.Project.Measurements.GetMeasurement((MeasurementId)annotationCard.AnnotationId!.Value);
            // The view goes to the chip's asset only when it has one and the viewer is not in
            // point cloud mode, or the asset itself is a point cloud. For example, an image asset
            // chip clicked in point cloud mode leads to the point cloud view instead.
            if (annotationCard.AssetId != null && (Viewer.View.IsPointCloudMode == false || annotationCard.AssetType == AssetType.PointCloud))
            {
                var asset = await Viewer.Project.Assets.GetById(annotationCard.AssetId.Value);

                await AssetPositionHelper.NavigateToAssetLookingAtMeasurement(
                    asset, 
                    measurement, 
                    Viewer.View.ViewMode, 
                    NavigationManager);
            }
            else
            {
                await AssetPositionHelper.NavigateToPointCloudLookingAtMeasurement(
                    Viewer.Project.UrlSlug, 
                    measurement, 
                    Viewer.View.ViewMode, 
                    NavigationManager);
            }

            // After navigating, the measurement pane is opened after a 500 ms wait if it was
            // closed.
            if (!MeasurementSidePane.Panel.IsOpen)
            {
                await Task.Delay(500);
                await MeasurementSidePane.ToggleVisibility();
            }
        }
        else
        {
            // Annotations without an asset id do nothing.
            if (annotationCard.AssetId != null)
            {
                // A TaggedAsset is built from the chip's fields so the same tag-position
                // navigation used for asset chips can be reused. It always uses the Image view
                // mode.
                var taggedAsset = new TaggedAsset(CurrentProject.Context)
                {
                    Position = annotationCard.Position,
                    AssetId = annotationCard.AssetId,
                    Name = annotationCard.Name,
                    AssetType = annotationCard.AssetType,
                    ProjectResourceId = annotationCard.ProjectResourceId,
                    Pan = annotationCard.Pan,
                    Tilt = annotationCard.Tilt,
                };
                await TagPositionHelper.NavigateToAssetLookingAtPosition(CurrentTag, taggedAsset, ViewMode.Image, NavigationManager);

                OnAssetOrTagChange();
            }
        }
    }

    private async Task OnAssetClicked(IAssetChipModel assetChip)
    {
        
        if (ModalManager.IsModalModeEnabled && !modalManager.ModalModeOptions.AssetChip) return;
        // Only TaggedAsset chips navigate. Unlike annotation clicks, the current view mode is
        // used.
        if(assetChip is TaggedAsset taggedAsset)
        {
             await TagPositionHelper.NavigateToAssetLookingAtPosition(CurrentTag, taggedAsset, GetViewMode.Invoke(), NavigationManager);
            OnAssetOrTagChange();
        }
    }

    private async Task DeleteLabel(IAssetChipModel assetChip)
    {
        if (assetChip is TaggedAsset taggedAsset)
        {
            // The confirmation text names the asset open in Viewer, not the chip's own asset.
            string messageContent = $" {ModelClientStrings.ConfirmDeleteLabelText} '{Viewer.Asset?.Name}'";
            if (await PromptDialogService.ShowWarningMessageBoxAsync(
                    ModelClientStrings.ConfirmDeleteLabel, messageContent))
            {
                // After confirmation, only chips with a hotspot id are deleted and reloaded.
                // Otherwise nothing happens.
                if (taggedAsset.TagHotspotId is not null)
                {
                    await CurrentProject.TagHotspots.DeleteTagHotspot(CurrentProject.ProjectId, taggedAsset.TagHotspotId.Value);
                    await UpdateTagData();
                    await Viewer.UpdateTags();
                }
            }
        }
    }

    private async Task StartEditingPosition()
    {
        // Edit mode is set and a render is requested before any awaited loading, so the UI shows
        // edit mode right away.
        IsEditingPosition = true;
        Viewer.RequestBlazorRender();

        // For point-cloud-aligned spherical assets, the aligned point clouds must load first. If
        // loading reports failure, point selection is not started.
        if (Viewer.IsAssetPointCloudAlignedSpherical
            && !await Viewer.PointCloudViewer.LoadPointCloudsFromProject(Viewer.AlignedPointCloudIds))
            return;

        await PointSelectionTool.StartSettingPosition(CurrentTag.Position);
    }

    private async Task UpdateTagData()
    {
        // Records which tag is being loaded, so later parameter sets for the same tag skip this
        // method.
        IsLoading = true;
        tagId = CurrentTag.TagId!.Value;

        Task<IList<TaggedAsset>> taggedAssetsTask = CurrentProject.Assets.GetAssetsForTag(tagId);
        // Point clouds are looked up only for a tag with a position. Otherwise an empty list is
        // used, so PointCloud ends up null.
        Task<IEnumerable<PointCloud>> pointCloudsTask = CurrentTag.Position.HasValue
            ? CurrentProject.PointClouds.GetPointCloudsForPosition(CurrentTag.Position.Value)
            : Task.FromResult<IEnumerable<PointCloud>>(new List<PointCloud>());

        // Both lookups run concurrently, and .Result is read only after both have completed.
        await Task.WhenAll(taggedAssetsTask, pointCloudsTask);

        TaggedAssets = taggedAssetsTask.Result;
        // Only the first point cloud found at the position is kept.
        PointCloud = pointCloudsTask.Result.FirstOrDefault();
        IsLoading = false;
        OnAssetOrTagChange();
    }

    /// <summary>
    /// Set for the whole of ArchiveAsync, including while the confirmation dialog is open.
    /// </summary>
    bool isArchiveInProgress = false;
}
