/*
 * Lets the user search a project's annotations by text and by annotation type, and shows the
 * results in a virtualized list that loads pages from the project's annotation service. Type
 * changes go through Search, and text changes go through the debounced OnSearchTermChanged. Both
 * end in SearchAsync, which refreshes the Virtualize component. Virtualize then calls
 * LoadAnnotationItems, which waits, takes the semaphore and runs the paged SearchAsync overload.
 * That overload stores the page in AnnotationItems, records the filter in previousSearchFilter and
 * toggles showLoadingOverlay. Clicking a result moves the viewer to the related asset or point
 * cloud, and the edit paths then open the markup or measurement side pane.
 */
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Measurements;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Areas.Tags;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.Extensions.Localization;
using Telerik.Blazor;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.AnnotationSearch;

public partial class AnnotationSearch : ComponentBase, IAsyncDisposable
{
    #region Fields

    /// <summary>
    /// One slot means only one LoadAnnotationItems call fetches at a time, so AnnotationItems
    /// cannot be replaced by an overlapping page before that call returns it.
    /// </summary>
    private readonly SemaphoreSlim semaphoreSlim = new(1, 1);

    private List<string> annotationTypes = new List<string>();

    private bool showLoadingOverlay = false;

    private readonly DebounceService debounceService;
    /// <summary>
    /// Holds the filter of the last fetch attempt. It is set in the finally block whether the fetch
    /// succeeded or failed, and ShouldShowLoadingOverlay compares the current inputs against it.
    /// </summary>
    private AnnotationFilterParameters previousSearchFilter;

    #endregion

    #region Parameters

    [CascadingParameter]
    public virtual Project CurrentProject { get; set; }

    [Parameter, EditorRequired]
    public ThreeViewer.ThreeViewer Viewer { get; set; }

    [Parameter, EditorRequired]
    public ProjectVisualModelPage ProjectVisualModel { get; set; }

    [Inject]
    public virtual NavigationManager NavigationManager { get; set; }

    [Inject]
    protected SecurityContext SecurityContext { get; set; }

    #endregion

    /// <summary>
    /// Builds a new list on every access, pairing each annotation type value with its localized
    /// display text.
    /// </summary>
    public IList<ValueAndDescription<string>> AnnotationTypes => [.. AnnotationType.AnnotationTypes.Select(p => new ValueAndDescription<string>(p, ModelStringHelper.GetAnnotationTypeString(p)))];

    internal List<string> AnnotationTypesSelected { get; set; }

    internal string AnnotationSearchTerm { get; set; }

    public virtual OffsetCollection<AnnotationSearchModel> AnnotationItems { get; set; }

    TelerikMultiSelect<ValueAndDescription<string>, string> annotationTypeMultiSelect;
    /// <summary>
    /// Reads through AnnotationItems, so it throws a NullReferenceException if used before any
    /// fetch has assigned that field.
    /// </summary>
    internal int TotalItemCount => AnnotationItems.TotalItemCount;

    internal bool HasSearchQuery { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    Virtualize<AnnotationSearchModel> virtualizeComponent;

    /// <summary>
    /// Does not query directly; it makes Virtualize reload its items, which runs
    /// LoadAnnotationItems. If the list has not rendered yet, only a re-render happens.
    /// </summary>
    private async Task SearchAsync()
    {
        if (virtualizeComponent is not null)
        {
            await virtualizeComponent.RefreshDataAsync();
        }
        StateHasChanged();
    }

    /// <summary>
    /// Virtualize calls this for every page it needs. The fixed wait and the cancellation checks
    /// let a newer request replace this one before any server call is made.
    /// </summary>
    private async ValueTask<ItemsProviderResult<AnnotationSearchModel>> LoadAnnotationItems(ItemsProviderRequest request)
    {
        await Task.Delay(275); // This gives a 275ms window to the user to keep typing before the search triggers.

        // Virtualize cancels the token of a request once it issues a newer one, so a superseded
        // request stops here before it queues for the lock.
        request.CancellationToken.ThrowIfCancellationRequested();

        //Grab lock so search can only return after it finishes fetching data (as well as loading dialog and state has refreshed inside the method)
        await semaphoreSlim.WaitAsync();

        try
        {
            // Checked again because waiting for the lock can take long enough for a newer request
            // to have replaced this one.
            request.CancellationToken.ThrowIfCancellationRequested();

            var itemCount = await SearchAsync(request.StartIndex, request.Count, request.CancellationToken);

            // Returns the page that this call's fetch just stored, together with the server's
            // total match count, which sets the full scroll height. Holding the lock keeps another
            // call from swapping AnnotationItems in between.
            return new ItemsProviderResult<AnnotationSearchModel>(AnnotationItems, itemCount);
        }
        catch (OperationCanceledException) //Catch OperationCanceledException to return early to prevent unnecessary API calls when the user needs to scroll in Virtualization component.
        {
            // A cancelled request yields no items and a total of zero.
            return new ItemsProviderResult<AnnotationSearchModel>(null, 0);
        }
        finally
        {
            semaphoreSlim.Release(); //Release the lock even on an exception so the next call doesn't get blocked indefinitely.
        }
    }

    public ValueTask DisposeAsync()
    {
        semaphoreSlim.Dispose();

        return ValueTask.CompletedTask;
    }

    private async Task NavigateToEdit(IAnnotationCard annotation)
    {
        // Markup takes precedence, so a card with both ids opens markup editing. A null card, or
        // one with neither id, does nothing.
        if (annotation?.MarkupPolygonId is not null)
        {
            await NavigateToAnnotationMarkupEdit(annotation);
            return;
        }

        if (annotation?.MeasurementId is not null)
        {
            await NavigateToMeasurementEdit(annotation);
            return;
        }
    }

    private async Task NavigateToAnnotationMarkupEdit(IAnnotationCard annotation)
    {
        if (ProjectVisualModel.MeasurementSidePane is not null && ProjectVisualModel.MeasurementSidePane.IsOpen)
        {
            await ProjectVisualModel.MeasurementSidePane.ToggleVisibility();
            // Fixed pauses give each pane change time to settle before the next step.
            await Task.Delay(300);
        }

        if (ProjectVisualModel.AnnotationsSidePane is not null && (ProjectVisualModel.AnnotationsSidePane.IsInCreateMode || ProjectVisualModel.AnnotationsSidePane.IsInEditMode))
        {
            await ProjectVisualModel.AnnotationsSidePane.CloseEditOrCreateMode(returnToView: false);
            await Task.Delay(TimeSpan.FromMilliseconds(200));
        }

        await OnPositionClicked(annotation);

        await Task.Delay(TimeSpan.FromMilliseconds(1000));

        // After the first one-second wait, the loop checks for the polygon once per second. After
        // 20 failed checks, about 21 seconds in total, it returns without opening the editor.
        int count = 0;
        while (true)
        {
            if (Viewer.ActiveViewer?.ViewerMarkupEngine is null || !Viewer.ActiveViewer.ViewerMarkupEngine.TryGetMarkupPolygon(annotation.MarkupPolygonId!.Value, out MarkupPolygonDrawable _))
            {
                await Task.Delay(TimeSpan.FromMilliseconds(1000));
                if (++count == 20)
                {
                    return;
                }
                continue;
            }
            await ProjectVisualModel.MarkupEditClicked(annotation.MarkupPolygonId!.Value);
            break;
        }
        await Task.Delay(TimeSpan.FromMilliseconds(1000));
        await Viewer.OnWindowResize();
    }

    private async Task NavigateToMeasurementEdit(IAnnotationCard annotation)
    {
        if (ProjectVisualModel.AnnotationsSidePane is not null && ProjectVisualModel.AnnotationsSidePane.IsOpen)
        {
            ProjectVisualModel.AnnotationsSidePane.ToggleVisibility();
            await Task.Delay(300);
        }

        var measurement = await Viewer.Project.Measurements.GetMeasurement(annotation.MeasurementId!.Value);

        // Goes through the asset when the card has one and either the viewer is not in point-cloud
        // mode or the asset itself is a point cloud. Otherwise it opens the project point cloud by
        // its URL slug.
        if (annotation.AssetId.HasValue && (!Viewer.View.IsPointCloudMode || annotation.AssetType == AssetType.PointCloud))
        {
            var asset = await Viewer.Project.Assets.GetById(annotation.AssetId.Value);

            await AssetPositionHelper.NavigateToAssetLookingAtMeasurement(asset, measurement, Viewer.View.ViewMode, NavigationManager);
        }
        else
        {
            await AssetPositionHelper.NavigateToPointCloudLookingAtMeasurement(Viewer.Project.UrlSlug, measurement, Viewer.View.ViewMode, NavigationManager);
        }

        await Task.Delay(1500);

        // Polls every 250 ms until the viewer stops loading, with no upper limit.
        while (Viewer.IsLoading)
        {
            await Task.Delay(250);
        }

        if (!ProjectVisualModel.MeasurementSidePane.Panel.IsOpen)
        {
            await ProjectVisualModel.MeasurementSidePane.ToggleVisibility();
            await Task.Delay(500);
        }

        // Ends any current measurement edit or create session before opening this measurement,
        // returning the pane to its view state.
        if (ProjectVisualModel.MeasurementSidePane.IsInEditMode)
        {
            await ProjectVisualModel.MeasurementSidePane.CloseEditOrCreateMode(returnToView: true);
            await Task.Delay(500);
        }

        await ProjectVisualModel.MeasurementSidePane.OpenInEditMode(measurement.MeasurementId!.Value);

        // Enables the Selected layer on both the perspective camera and the 2D overlay camera.
        await Viewer.LayerManager.Enable(Viewer.Scene.PrimaryPerspectiveCamera!, Layer.Selected);
        await Viewer.LayerManager.Enable(Viewer.Scene.PrimaryOverlay2DCamera!, Layer.Selected);
    }

    /// <summary>
    /// Only navigates and never opens an editor. A card with both a position and an asset goes to a
    /// tagged view of that asset; a card with only a measurement opens the measurement pane first.
    /// Unlike NavigateToMeasurementEdit, this path uses the point cloud whenever point-cloud mode
    /// is on, even for a point-cloud asset.
    /// </summary>
    private async Task NavigateToAnnotationOrMeasurement(IAnnotationCard annotation)
    {
        if (annotation.Position is not null && annotation.AssetId is not null)
        {
            // Copies the card's position, pan and tilt into a TaggedAsset so the tag navigation
            // helper can look from that asset at the stored position.
            TaggedAsset navigableAsset = new TaggedAsset(CurrentProject.Context)
            {
                Position = annotation.Position,
                AssetId = annotation.AssetId,
                Name = annotation.Name,
                AssetType = annotation.AssetType,
                Pan = annotation.Pan,
                Tilt = annotation.Tilt
            };

            await TagPositionHelper.NavigateToAssetLookingAtPosition(null, navigableAsset, Viewer.View.ViewMode, NavigationManager);

            return;
        }

        if (annotation.MeasurementId is not null)
        {
            if (ProjectVisualModel.AnnotationsSidePane is not null && ProjectVisualModel.AnnotationsSidePane.IsOpen)
            {
                ProjectVisualModel.AnnotationsSidePane.ToggleVisibility();
                await Task.Delay(300);
            }

            if (!ProjectVisualModel.MeasurementSidePane.Panel.IsOpen)
            {
                await ProjectVisualModel.MeasurementSidePane.ToggleVisibility();
                await Task.Delay(300);
            }

            var measurement = await Viewer.Project.Measurements.GetMeasurement(annotation.MeasurementId!.Value);

            if (annotation.AssetId.HasValue && !Viewer.View.IsPointCloudMode)
            {
                var asset = await Viewer.Project.Assets.GetById(annotation.AssetId.Value);

                await AssetPositionHelper.NavigateToAssetLookingAtMeasurement(asset, measurement, Viewer.View.ViewMode, NavigationManager);
            }
            else
            {
                await AssetPositionHelper.NavigateToPointCloudLookingAtMeasurement(Viewer.Project.UrlSlug, measurement, Viewer.View.ViewMode, NavigationManager);
            }

            return;
        }
    }

    internal async Task Search(object o)
    {
        // With "as", any value that is not a List<string> becomes null, which leaves the type
        // filter unset.
        AnnotationTypesSelected = o as List<string>;

        await SearchAsync();
    }

    private async ValueTask<int> SearchAsync(int startIndex, int count, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // The overlay appears only for a changed query or a page jump, as decided below.
        if (ShouldShowLoadingOverlay(startIndex))
        {
            showLoadingOverlay = true;
        }

        // Renders the overlay before the fetch is awaited.
        StateHasChanged();

        AnnotationFilterParameters currentSearchFilter = new AnnotationFilterParameters()
        {
            StartIndex = startIndex,
            Count = count,
            AnnotationTypes = AnnotationTypesSelected,
            SearchTerm = AnnotationSearchTerm
        };

        try
        {
            // The page is kept in the shared field rather than returned, because
            // LoadAnnotationItems reads it back from there.
            AnnotationItems = await CurrentProject.Annotations.GetAnnotationsForProject(currentSearchFilter, cancellationToken);

            return AnnotationItems.TotalItemCount;
        }
        catch (Exception)
        {
            // Any failure, including cancellation inside the fetch, reports zero items, so the
            // list shows as empty.
            return 0;
        }
        finally
        {

            // Recorded even after a failure, so an identical follow-up request is not treated as a
            // new query.
            previousSearchFilter = currentSearchFilter;
            showLoadingOverlay = false;
            StateHasChanged();
        }
    }

    private async Task SearchAsyncInternal()
    {
        await SearchAsync();
    }

    private async Task OnSearchTermChanged(string searchTermValue)
    {
        // Each keystroke restarts a 200 ms wait. The refresh this triggers adds the 275 ms delay
        // in LoadAnnotationItems before the query runs.
        debounceService.Debounce(SearchAsyncInternal, TimeSpan.FromMilliseconds(200), false);
        await Task.CompletedTask;
    }

    private bool ShouldShowLoadingOverlay(int startIndex)
    {
        if (previousSearchFilter is null)
        {
            return true;
        }

        // Compares list references, not contents, so any newly assigned list from Search counts as
        // a change even when it holds the same types.
        if (previousSearchFilter.AnnotationTypes != AnnotationTypesSelected)
        {
            return true;
        }

        if (previousSearchFilter.SearchTerm != AnnotationSearchTerm)
        {
            return true;
        }

        //If Offset from server is different from virtualization start index, then start scroll was way faster than server response.
        if (AnnotationItems is not null && AnnotationItems.Offset != startIndex)
        {
            // For example, if the last page had Offset 0 and Virtualize now asks for startIndex
            // 40, the overlay is shown. A repeat request for startIndex 0 with an unchanged filter
            // is not.
            return true;
        }

        return false;
    }
}
