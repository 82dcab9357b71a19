namespace WELSAVEL.R2S.Model.Client.Services;

public partial class MarkupPolygonChangedService
{
    public MarkupPolygonChangedService()
    {
        // One debouncer serves all markups, so a change to one markup within the delay replaces
        // the pending notice of another.
        debounceService = new DebounceService();
    }

    /// <summary>
    /// Tells the listeners that a markup changed, once the changes have paused for <paramref name="delay"/>; a markup
    /// still being drawn (not saved yet) is not announced, as the listeners reload the markups and end the drawing.
    /// </summary>
    public Task NotifyMarkupPolygonChanged(MarkupPolygon markupPolygon, TimeSpan delay) => markupPolygon.IsNew ? Task.CompletedTask :
        debounceService.Debounce(() =>
        {
            MarkupPolygonChanged?.Invoke(markupPolygon, EventArgs.Empty);
            return Task.CompletedTask;
        }, delay);
}
