/*
 * Handles the delete and save actions of the tag dataset edit page. The page is reached by two
 * routes, one for an existing dataset id and one for a new dataset, and needs the
 * ManageTagDatasets permission. Each action runs its view-model call inside
 * ErrorService.WithErrorHandlingAsync. The follow-up step (closing the dialog or showing the
 * notification) is awaited in sequence after the view-model call, so it runs only if that call
 * returns without throwing.
 */
using System.ComponentModel.DataAnnotations;
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

[RequireAuthentication(Permission = Permission.ManageTagDatasets)]
[Route("model/projects/{UrlSlug}/integrate/datasets/tags/{TagDatasetId:int}")]
[Route("model/projects/{UrlSlug}/integrate/datasets/tags/new")]
[Layout(typeof(TagDatasetEditLayout))]
public partial class TagDatasetEditPage : TagDatasetEditTabPage
{
    /// <summary>
    /// Initialised to null! so the compiler accepts it; it must hold a dialog instance before
    /// DeleteAndCloseDialogAsync runs.
    /// </summary>
    private ConfirmDeletionDialog ConfirmDeletionDialog { get; set; } = null!;

    [Parameter]
    public string UrlSlug { get; set; } = null!;
    
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

    private async void TryDelete()
    {
        await TryPerformDeleteAsync();
    }

    private async Task TryPerformDeleteAsync()
    {
        await ErrorService.WithErrorHandlingAsync(DeleteAndCloseDialogAsync);
    }

    private async Task DeleteAndCloseDialogAsync()
    {
        await ViewModel.TryDeleteAsync();
        // Reached only when TryDeleteAsync completes without an exception, so a failed deletion
        // leaves the dialog open.
        ConfirmDeletionDialog.CloseDialogAfterDeletion();
    }

    private async Task TrySave()
    {
        await ErrorService.WithErrorHandlingAsync(TryPerformSaveAsync);
    }

    private async Task TryPerformSaveAsync()
    {
        await ViewModel.TrySaveAsync();
        // Skipped when TrySaveAsync throws, so the success notification appears only after a save
        // that returned normally.
        NotificationReference.ShowSaveSuccessNotification();
    }
}
