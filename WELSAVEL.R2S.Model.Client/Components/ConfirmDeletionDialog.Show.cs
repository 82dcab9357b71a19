namespace WELSAVEL.R2S.Model.Client.Components;

public partial class ConfirmDeletionDialog : ComponentBase
{
    /// <summary>
    /// Asks the user to type the name of what is deleted; the deletion runs once it is confirmed.
    /// </summary>
    public Task ShowConfirmationDialog(string requiredName, Func<Task> deleteAsync)
    {
        RequiredName = requiredName;
        EnteredName = string.Empty;
        // Runs the deletion on the component's dispatcher without awaiting it, so the confirmation
        // handler returns at once.
        onConfirmation = () => _ = InvokeAsync(async () =>
        {
            IsDeleting = true;
            try
            {
                await deleteAsync();
                CloseDialogAfterDeletion();
            }
            catch (Exception ex)
            {
                // The dialog stays open; only the busy flag is cleared before the error is shown.
                IsDeleting = false;
                StateHasChanged();
                await ErrorService.ShowException(ex);
            }
        });
        IsVisible = true;
        StateHasChanged();
        return Task.CompletedTask;
    }

    public void CloseDialogAfterDeletion()
    {
        IsDeleting = false;
        IsVisible = false;
        StateHasChanged();
    }
}
