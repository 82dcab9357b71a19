/*
 * Dialog that collects a reason for rejecting a request. Rejecting requires a reason that is
 * neither empty nor blank and is at most 2000 characters, matching the property's validation
 * attributes. The parent's callback runs and then the dialog closes. Cancelling closes the dialog
 * at once unless a reason has been typed, in which case the user must confirm first.
 */
using Codify.Common.Validation;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Shared;
public partial class RejectRequestDialog : ComponentBase
{
    public string? Title { get; }
    public bool IsVisible { get; set; }
    [Parameter]
    public EventCallback OnReject { get; set; }

    [Inject]
    protected ErrorService ErrorService { get; set; } = null!;
    [Inject]
    protected PromptDialogService PromptDialogService { get; set; } = null!;

    [MaxLength(2000)]
    [CannotBeEmptyOrWhiteSpace]
    public string? RejectReason { get; set; }
    public string Message { get; set; } = null!;
    public ProjectGroupRequestId? ProjectGroupRequestId { get; set; }
    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;

    private async Task RejectAsync()
    {
        // A reason of only spaces, or of 2001 characters, fails this check, and the dialog stays
        // open without notifying the parent.
        if (!string.IsNullOrWhiteSpace(RejectReason) && RejectReason.Length <= 2000)
        {
            await OnReject.InvokeAsync();
            // Closing waits until the parent's reject handler has finished.
            ForceClose();
        }

    }

    private async Task SubmitCancellationAsync()
    {
        if (!string.IsNullOrWhiteSpace(RejectReason))
        {
            var whatToDelete = await PromptDialogService.ShowQuestionMessageBoxAsync(ApplicationClientStrings.AreYouSure, ApplicationClientStrings.AreYouSureCancel);
            // Answering no to the prompt keeps the dialog open with the typed reason intact.
            if (!whatToDelete) return;
        }
        ForceClose();
    }
}
