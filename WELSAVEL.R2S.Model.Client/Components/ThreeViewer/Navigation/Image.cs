/*
 * Describes one gallery entry: a callback that loads its raw image bytes, a cached Base64 copy
 * once loaded, and callbacks for active state, clicking and title.
 */
using System;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public class Image
{
    public Func<Task<byte[]>> GetImageData { get; set; }

    public string? Base64Image { get; set; }

    public Func<bool> IsActive { get; set; }

    public Action OnClick { get; set; }

    public string Id { get; set; }

    public int GalleryIndex { get; set; } = 0;

    public Func<string>? Title { get; set; }

    public string Tooltip { get; set; }

}
