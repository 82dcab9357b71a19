/*
 * Code-behind for the top-bar archive button and the image gallery it drives. On the first
 * parameter set that has both a View and a Gallery, it creates an ArchiveImageSource, wires it to
 * the gallery and to navigation, and installs it as the gallery source. On every later parameter
 * set it pushes the current view, project and asset into that source and rebuilds its images. For
 * plans and images it also refetches nearby hotspots to use as the view's dated points. Toggling
 * shows or hides the gallery, changes the shared filter settings, then refreshes the page.
 */
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.HotspotEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using View = WELSAVEL.R2S.R2SViewer.Core.View;


namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation.TopBar;

public partial class ArchiveControls
{
    /// <summary>
    /// Set once the archive source has been attached to the gallery, so attaching is not repeated.
    /// </summary>
    private bool isAttached;
    /// <summary>
    /// The flat asset whose nearby hotspots were last loaded, so the lookup runs again only when
    /// Asset changes to a different reference.
    /// </summary>
    private Asset archiveAsset;

    [Parameter, EditorRequired]
    public View View { get; set; }

    [Parameter, EditorRequired]
    public ImageGallery Gallery { get; set; }

    [Parameter, EditorRequired]
    public Areas.Projects.Pages.ProjectVisualModel.ProjectVisualModelPage ProjectVisualModelPage { get; set; }

    [Parameter, EditorRequired]
    public Asset Asset { get; set; }

    [Inject]
    public GlobalVisualSettings GlobalVisualSettings { get; set; }

    public SpaceTimePointFilterSettings SpaceTimePointFilterSettings
        => GlobalVisualSettings.SpaceTimePointFilterSettings;

    [Inject]
    public IFeatureFlags Features { get; set; }

    [Inject]
    public ModalManager ModalManager { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Flat assets can always archive; panoramas need the panorama-archive feature flag.
    /// </summary>
    public bool IsArchivingEnabled => Features.IsPanoramaArchiveEnabled || IsFlatImageArchiving;

    /// <summary>
    /// Property patterns return false when Asset is null.
    /// </summary>
    public bool IsFlatImageArchiving => Asset is { IsPlan: true } or { IsImage: true };

    /// <summary>
    /// Needs at least two distinct calendar dates; a null View gives false. Points at 09:00 and
    /// 17:00 on one day count as one date, so the result is false.
    /// </summary>
    public bool HasArchive => View?.DateTimePoints.Where(point => point.DateTime.HasValue).Select(point => point.DateTime!.Value.Date).Distinct().Skip(1).Any() == true; // other dates around the view

    public bool ProjectArchiveEnabled => SpaceTimePointFilterSettings.IsEnabled;

    public bool AnyDatesBefore { get; } = false;

    public bool AnyDatesAfter { get; } = false;

    public string ArchiveTargetDisplayDate => SpaceTimePointFilterSettings.TargetDateTime.ToShortDateString();

    /// <summary>
    /// Falls back to today when the asset has no date.
    /// </summary>
    public string SphericalAssetDisplayDate => (Asset.Date ?? DateTime.Today).ToShortDateString();

    /// <summary>
    /// The checks run in this order, so an enabled project-wide filter wins over the flat-image
    /// wording.
    /// </summary>
    public string ArchiveButtonText
    {
        get
        {
            if (ProjectArchiveEnabled)
            {
                return Loc["DetailsRegion.MoreDates"];
            }
            else if (IsFlatImageArchiving)
            {
                return Loc["DetailsRegion.MoreDrawings"];
            }
            else
            {
                return Loc["DetailsRegion.MorePanoramas"];
            }
        }
    }

    public bool ArchiveButtonActive => IsFlatImageArchiving || Features.IsPanoramaArchiveEnabled;


    /// <summary>
    /// The gallery shows the archive of the view: the images of the other dates around it. A click on one opens its asset.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Nothing can be wired until both parameters are present; the next parameter set tries
        // again.
        if (Gallery == null || View == null)
            return;

        // Without the flag, each parameter set would add another NotifyDataChanged handler and
        // replace the gallery source.
        if (!isAttached)
        {
            var source = new ArchiveImageSource { NavigationManager = NavigationManager, SpaceTimePointFilterSettings = SpaceTimePointFilterSettings };
            source.ImageGalleryChanged += Gallery.NotifyDataChanged;
            // Reads CurrentProject when an image becomes active, so the route uses the project
            // most recently assigned below.
            source.ActiveImageChanged += (_, assetId) => source.NavigationManager.NavigateTo(ModelRoutes.GetAssetViewRoute(source.CurrentProject.UrlSlug, assetId, null));
            Gallery.GallerySource = source;
            isAttached = true;
        }

        // The source is refreshed on every parameter set, not only on the first attach.
        if (Gallery.GallerySource is ArchiveImageSource archive)
        {
            archive.View = View;
            archive.CurrentProject = ProjectVisualModelPage.CurrentProject;
            archive.CurrentAssetId = Asset?.AssetId;
            // Images are rebuilt from the points that the view currently holds.
            archive.PrepareImages();
        }

        // The viewer finds the dates around a view only for panoramas: the drawings of a plan or image are those at its position.
        if (IsFlatImageArchiving && Asset != archiveAsset && Asset.Position is { } position)
        {
            archiveAsset = Asset;
            var project = ProjectVisualModelPage.CurrentProject;
            // The search radius is the hotspot radius plus the archive volume size, with a null
            // volume counting as 0; for example, 5 plus null gives 5.
            var hotspots = await project.Context.Hotspots.Get3DForPosition(position, project.VisualSettings.AssetHotspotRadius + (project.ArchiveVolumeSize ?? 0));
            // Replaces the view's points, so the source is asked to prepare its images again from
            // the new list.
            View.DateTimePoints = hotspots.Cast<ISpaceTimePoint>().ToList();
            (Gallery.GallerySource as ArchiveImageSource)?.PrepareImages();
        }
    }

    private async Task ToggleArchive()
    {
        // The shared settings hold the visibility, and the gallery mirrors them.
        SpaceTimePointFilterSettings.ArchiveGalleryVisible = !SpaceTimePointFilterSettings.ArchiveGalleryVisible;
        Gallery.IsActive = SpaceTimePointFilterSettings.ArchiveGalleryVisible;

        // Panoramas get their dates from the project-wide filter, so opening the gallery turns
        // that filter on and points it at today.
        if (Gallery.IsActive && !IsFlatImageArchiving)
        {
            SpaceTimePointFilterSettings.IsEnabled = true;
            SpaceTimePointFilterSettings.TargetDateTime = DateTime.Today;
        }

        // For panoramas, this clicks the first image unless it is already active; flat assets skip
        // this step.
        bool isValidAutoArrowScroll = !IsFlatImageArchiving && Gallery.Images.Any() && !Gallery.Images[0].IsActive();
        if (isValidAutoArrowScroll)
        {
            Gallery.Images[0].OnClick.InvokeIfNotNull();
        }

        // Refreshes the page so that other components pick up the changed filter settings.
        await ProjectVisualModelPage.Refresh();
    }
}
