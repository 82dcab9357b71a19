namespace WELSAVEL.R2S.Core.Client.Pages;

public abstract partial class SingleEntityPageViewModelBase
{
    public abstract Task SaveAsync();

    /// <summary>
    /// Runs only after the user confirms, through DeleteAndConfirmAsync.
    /// </summary>
    public abstract Task DeleteAsync();

    /// <summary>
    /// A new entity gets its own URL once saved, so the page then moves to <see cref="GeneratePageUrl"/>.
    /// </summary>
    protected virtual bool ShouldUpdateUrlAfterSave() => IsNew;
}
