using Microsoft.JSInterop;
using Timer = System.Timers.Timer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public partial class ImageGallery
{
    /// <summary>
    /// How far (in pixels) a click on an arrow scrolls the images when the gallery's width is not known yet.
    /// </summary>
    private const int DefaultScrollStep = 200;

    /// <summary>
    /// Each gallery gets its own element id from a new Guid. This keeps several galleries on one
    /// page from sharing the id that the script finds them by.
    /// </summary>
    public ImageGallery()
    {
        imageGalleryId = $"image-gallery-{Guid.NewGuid():N}";
        Images = [];
    }

    /// <summary>
    /// The page was resized: the gallery renders again (its arrows depend on its width).
    /// </summary>
    public void OnResize()
    {
        ShouldRefresh = true;
        InvokeAsync(StateHasChanged);
    }

    private void Collapse()
    {
        IsExpanded = false;
        OnCollapsed?.Invoke();
        StateHasChanged();
    }

    private void Expand()
    {
        IsExpanded = true;
        isExpanding = true;
        OnExpanded?.Invoke();
        StateHasChanged();
    }

    /// <summary>
    /// A click scrolls by the gallery's width but never by less than 200 pixels. So a width of 0,
    /// before it is measured, still moves the images.
    /// </summary>
    private void ScrollLeft() => ScrollBy(-Math.Max(Width, DefaultScrollStep));

    private void ScrollRight() => ScrollBy(Math.Max(Width, DefaultScrollStep));

    /// <summary>
    /// Does nothing until the script module has been imported after the first render. The script
    /// call is not awaited.
    /// </summary>
    private void ScrollBy(int pixels)
    {
        if (reference is null)
            return;

        IsScrolling = true;
        _ = reference.InvokeVoidAsync("scrollBy", ImageGalleryId, pixels);
        RestartTimer();
    }

    /// <summary>
    /// The images are scrolling until the timer has run out after the last scroll event.
    /// </summary>
    private void PanelScrolled()
    {
        IsScrolling = true;
        RestartTimer();
    }

    private void RestartTimer()
    {
        // Stop and then Start restarts the 250 ms countdown. Before SetUpTimer has run, the timer
        // is null and this does nothing.
        timer?.Stop();
        timer?.Start();
    }

    private void SetUpTimer()
    {
        // AutoReset is false, so the timer fires once, 250 ms after the last restart. Elapsed runs
        // on a thread-pool thread, so the render goes through InvokeAsync.
        timer = new Timer(250) { AutoReset = false };
        timer.Elapsed += (_, _) =>
        {
            IsScrolling = false;
            InvokeAsync(StateHasChanged);
        };
    }
}
