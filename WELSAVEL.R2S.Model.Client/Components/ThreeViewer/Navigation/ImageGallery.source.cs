namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public partial class ImageGallery
{
    /// <summary>
    /// The images of the gallery's source changed: the gallery shows them (when it is active and has any).
    /// </summary>
    public void NotifyDataChanged(object? sender, EventArgs e)
    {
        // A null source counts as having no images, so the gallery hides.
        Images = GallerySource?.Images ?? [];
        hasNotifyDataChangedFirstTime = true;
        UpdateVisibility();
        InvokeAsync(StateHasChanged);
    }

    protected override void OnParametersSet() => UpdateVisibility();

    /// <summary>
    /// The gallery is visible while it is active and has images; its page hears when that changes.
    /// </summary>
    private void UpdateVisibility()
    {
        bool visible = IsActive && Images.Count > 0;
        // OnVisibilityChanged fires only when visibility flips. It does not fire on every data
        // change or parameter set.
        if (visible == isVisible)
            return;

        isVisible = visible;
        OnVisibilityChanged?.Invoke();
    }
}
