/*
 * Drives the project cover image edit page on top of a base entity view model. Creating and
 * loading both go through the same loader, saving uploads the image, and deleting is not
 * supported. An upload is checked for its extension and size. A failing check shows an error
 * through the error service and returns false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit;

public partial class ProjectCoverImagePageViewModel
{
    private static readonly string[] allowedExtensions = [".jpg", ".jpeg", ".png"];
    /// <summary>
    /// 10 * 1024 * 1024 = 10,485,760 bytes, which is ten mebibytes; a file of exactly that size
    /// passes.
    /// </summary>
    private const long maxAllowedSize = 10 * 1024 * 1024;

    private readonly IProjectAdminSource projectAdminSource;
    private readonly ErrorService errorService;

    public ProjectCoverImagePageViewModel(
        IProjectAdminSource projectAdminSource,
        ErrorService errorService,
        NavigationManager navigationManager,
        BusyOverlayService busyOverlayService,
        PromptDialogService promptDialogService)
        : base(navigationManager, busyOverlayService, promptDialogService)
    {
        this.projectAdminSource = projectAdminSource;
        this.errorService = errorService;
    }

    public ProjectCoverImage? Item { get; private set; }

    protected override string EntityTypeDescription => ModelClientStrings.CoverImage;

    /// <summary>
    /// Names the entity by the project's slug; this is null while no item or slug is loaded.
    /// </summary>
    protected override string? EntityDisplayName => Item?.UrlSlug?.ToString();

    protected override string GeneratePageUrl() => $"model/projects/{UrlSlug}/edit/cover-image";

    protected override string GetPageTitle() => ModelClientStrings.CoverImage;

    public Task LoadOrCreateEntityAsync() => CreateOrLoadEntityAsync();

    public override Task CreateNewEntityAsync() => LoadWrapper();

    public override Task LoadEntityAsync() => LoadWrapper();

    public override Task SaveAsync() => SaveImage();

    /// <summary>
    /// Throws instead of deleting, so nothing may offer delete for a cover image.
    /// </summary>
    public override Task DeleteAsync() => throw new NotSupportedException();

    private void ReceiveWrapper(ProjectCoverImage wrapper)
    {
        Item = wrapper;
    }

    private bool ValidateExtension(string extension)
    {
        // The match is exact and case-sensitive, so ".JPG" or "jpg" fails unless the caller
        // normalises it first.
        if (allowedExtensions.Contains(extension))
        {
            return true;
        }

        errorService.ShowError(ModelClientStrings.ErrorUploadingCoverImage, ModelClientStrings.CoverImageWrongFileExtension);
        return false;
    }

    private bool ValidateFileSize(IBrowserFile file)
    {
        if (file.Size <= maxAllowedSize)
        {
            return true;
        }

        // The message gets the limit in whole mebibytes: 10485760 / 1048576 = 10.
        errorService.ShowError(
            ModelClientStrings.ErrorUploadingCoverImage,
            string.Format(ModelClientStrings.CoverImageFileSizeTooLarge, maxAllowedSize / (1024 * 1024)));
        return false;
    }
}
