/*
 * Releases the gallery's scroll timer and its JS object reference.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public partial class ImageGallery
{
    public void Dispose()
    {
        timer?.Dispose();
        _ = reference?.DisposeAsync();
    }
}
