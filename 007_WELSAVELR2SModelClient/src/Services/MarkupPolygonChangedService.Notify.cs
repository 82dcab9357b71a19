namespace WELSAVEL.R2S.Model.Client.Services;

public partial class MarkupPolygonChangedService
{
    public MarkupPolygonChangedService()
    {
        debounceService = new DebounceService();
    }

    /// <summary>
    /// Tells the listeners that a markup changed, once the changes have paused for <paramref name="delay"/>.
    /// </summary>
    public Task NotifyMarkupPolygonChanged(MarkupPolygon markupPolygon, TimeSpan delay) =>
        debounceService.Debounce(() =>
        {
            MarkupPolygonChanged?.Invoke(markupPolygon, EventArgs.Empty);
            return Task.CompletedTask;
        }, delay);
}
