/*
 * Loads a project's cover image record by URL slug, takes an uploaded image file into the current
 * item, and saves it through the project admin source. An upload only changes the item in memory.
 * The image is stored when SaveImage runs, and the record the source returns then replaces the
 * local one.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components.Forms;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit;

public partial class ProjectCoverImagePageViewModel : SingleEntityPageViewModelBase
{
    public async Task LoadWrapper()
    {
        // A project without a cover image yet gets its first one here.
        var wrapper = await projectAdminSource.ReadCoverImage(UrlSlug);
        ReceiveWrapper(wrapper ?? new ProjectCoverImage { UrlSlug = UrlSlug });
    }

    public async Task SaveImage()
    {
        await UpdateCoverImage();
    }

    public async Task ReceiveFileAsync(InputFileChangeEventArgs e)
    {
        // Lower-casing lets the extension check ignore case, so "Photo.JPG" gives ".jpg".
        string extension = Path.GetExtension(e.File.Name).ToLowerInvariant();
        if (!ValidateExtension(extension))
            return;
        if (!ValidateFileSize(e.File))
            return;

        try
        {
            // Data and extension change only after the whole stream is read; an IOException leaves
            // both as they were and shows an error instead.
            using var stream = e.File.OpenReadStream(maxAllowedSize);
            Item.Data = await StreamUtility.ReadAllBytesAsync(stream);
            Item.FileExtension = extension;

        }
        catch (IOException ex)
        {
            errorService.ShowError(ModelClientStrings.ErrorUploadingCoverImage, ex.Message);
        }
    }

    private async Task UpdateCoverImage()
    {
        ProjectCoverImage wrapper = await projectAdminSource.UpdateCoverImage(Item);
        ReceiveWrapper(wrapper);
    }
}
