/*
 * Renders one gallery thumbnail and loads its picture lazily. After each render, if the Image has
 * no cached Base64 data and IsElementInViewport reports true, it awaits GetImageData, stores the
 * Base64 text on the shared Image and rerenders. ImageSource turns that text into a PNG data URL.
 */
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public partial class ImageGalleryImage : ComponentBase
{

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    [Parameter]
    public Image Image { get; set; }
    [Parameter]
    public ImageGallery Gallery { get; set; }
    public string ImageSource => Image?.Base64Image == null ? null : $"data:image/png;base64,{Image.Base64Image}";

    public bool IsActive => Image?.IsActive?.Invoke() ?? false;

    public Action OnClick => Image?.OnClick;
    public string Id => Image?.Id;

    /// <summary>
    /// Lets only one OnAfterRenderAsync pass run at a time. The rerender caused by StateHasChanged
    /// waits here, then finds Base64Image already set and skips fetching again.
    /// </summary>
    private SemaphoreSlim inSceneSemaphore = new(1, 1);

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await inSceneSemaphore.WaitAsync();
        try
        {
            if (Image != null)
            {
                if (Image.Base64Image == null)
                {
                    if (IsElementInViewport())
                    {

                        var data = await Image.GetImageData();
                        // Stored on the Image object itself rather than in this component, so the
                        // cached data outlives this component instance.
                        Image.Base64Image = Convert.ToBase64String(data);
                        StateHasChanged();
                    }
                }

            }
        }
        finally
        {
            inSceneSemaphore.Release();
        }
    }
}
