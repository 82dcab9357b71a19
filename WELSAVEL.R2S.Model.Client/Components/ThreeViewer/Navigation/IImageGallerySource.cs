/*
 * Image list and NavigationManager holder, with events for gallery changes and a nullable AssetId
 * for the active image.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public interface IImageGallerySource
{
    event EventHandler<EventArgs>? ImageGalleryChanged;
    event EventHandler<AssetId?>? ActiveImageChanged;
    List<Image> Images { get; set; }
    Microsoft.AspNetCore.Components.NavigationManager NavigationManager { get; set; }
    void CleanUp();
}
