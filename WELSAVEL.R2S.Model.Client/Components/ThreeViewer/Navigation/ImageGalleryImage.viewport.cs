namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public partial class ImageGalleryImage
{
    /// <summary>
    /// The image is seen while its gallery is shown and expanded.
    /// </summary>
    private bool IsElementInViewport() => Gallery is { IsVisible: true, IsExpanded: true };
}
