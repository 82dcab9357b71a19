/*
 * Re-renders the results when markup polygons change, with bursts of change events debounced, and
 * detaches the handler on dispose.
 */
using WELSAVEL.R2S.Model.Client.Services;

namespace WELSAVEL.R2S.Model.Client.Areas.Annotations.Components;

public partial class MarkupsInViewResults : IDisposable
{
    public MarkupsInViewResults()
    {
        debounceService = new DebounceService(500);
    }

    private Task OnParameterChanged() => InvokeAsync(StateHasChanged);

    private async void MarkupPolygonChangedService_MarkupPolygonChanged(object? sender, EventArgs e)
    {
        // Change events that come close together lead to a single StateHasChanged.
        await debounceService.Debounce(OnParameterChanged);
    }

    public void Dispose()
    {
        // Removes the handler only when the service is set.
        if (MarkupPolygonChangedService != null)
        {
            MarkupPolygonChangedService.MarkupPolygonChanged -= MarkupPolygonChangedService_MarkupPolygonChanged;
        }
    }
}
