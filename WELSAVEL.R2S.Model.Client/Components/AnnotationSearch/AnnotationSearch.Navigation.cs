/*
 * Creates the annotation search's debouncer and opens the place of a clicked annotation: the
 * markup's parent asset when the annotation has a polygon, otherwise the general annotation
 * navigation.
 */
using WELSAVEL.R2S.Model.Client.Areas.Assets;
using WELSAVEL.R2S.Model.Client.Services;

namespace WELSAVEL.R2S.Model.Client.Components.AnnotationSearch;

public partial class AnnotationSearch
{
    public AnnotationSearch()
    {
        debounceService = new DebounceService();
    }

    private async Task OnPositionClicked(IAnnotationCard annotation)
    {
        if (annotation.MarkupPolygonId is not null)
        {
            var markupPolygon = await CurrentProject.Markups.GetPolygonMarkup(annotation.MarkupPolygonId.Value);
            var asset = await CurrentProject.Assets.GetById(markupPolygon.ParentAssetId!.Value);

            // Keeps the viewer's current view mode, and the return skips the general navigation.
            await asset.NavigateToAssetLookingAtMarkup(markupPolygon, Viewer.View.ViewMode, NavigationManager);
            return;
        }

        await NavigateToAnnotationOrMeasurement(annotation);
    }
}
