namespace WELSAVEL.R2S.Core.Client.Components;

using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

/// <summary>
/// Displays an image preview.
/// </summary>
public partial class ImagePreview : ComponentBase
{
    /// <summary>
    /// Set in OnParametersSet and returned by ShouldRender, so later renders happen only when a new
    /// image array arrives.
    /// </summary>
    private bool shouldRender;
    private string base64;
    /// <summary>
    /// Held only to compare by reference against the next ImageBytes value.
    /// </summary>
    private byte[] lastSeenImageBytes;

    /// <summary>
    /// Gets or sets the bytes of the image to be previewed.
    /// </summary>
    [Parameter]
    public byte[] ImageBytes { get; set; }

    /// <summary>
    /// Gets or sets the name of the image to be previewed.
    /// </summary>
    [Parameter]
    public string FileName { get; set; }

    /// <summary>
    /// Gets the Base64 source of the image data.
    /// </summary>
    public string Base64Source => this.base64;

    /// <summary>
    /// Gets or sets the localiser.
    /// </summary>
    [Inject]
    private IStringLocalizer<CoreClientStrings> Loc { get; set; }
}
