/*
 * Builds a data URL from the image bytes and re-renders only when a different byte array is passed
 * in.
 */
namespace WELSAVEL.R2S.Core.Client.Components;

public partial class ImagePreview
{
    protected override void OnParametersSet()
    {
        // Compared by reference, so filling the same array with new bytes gives no new render.
        shouldRender = !ReferenceEquals(ImageBytes, lastSeenImageBytes);

        if (shouldRender)
        {
            lastSeenImageBytes = ImageBytes;
            base64 = ImageBytes is null ? null : $"data:{GetMediaType(FileName)};base64,{Convert.ToBase64String(ImageBytes)}";
        }
    }

    protected override bool ShouldRender() => shouldRender;

    /// <summary>
    /// "photo.JPG" maps to image/jpeg; a null or unknown name falls back to image/png.
    /// </summary>
    private static string GetMediaType(string fileName) => Path.GetExtension(fileName ?? string.Empty).ToLowerInvariant() switch
    {
        ".jpg" or ".jpeg" => "image/jpeg",
        ".gif" => "image/gif",
        ".svg" => "image/svg+xml",
        ".webp" => "image/webp",
        ".bmp" => "image/bmp",
        _ => "image/png"
    };
}
