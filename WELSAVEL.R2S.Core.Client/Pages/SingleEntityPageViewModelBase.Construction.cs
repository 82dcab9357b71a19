using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Core.Client.Pages;

public abstract partial class SingleEntityPageViewModelBase
{
    protected SingleEntityPageViewModelBase(NavigationManager navigationManager, BusyOverlayService busyOverlayService, PromptDialogService promptDialogService)
    {
        NavigationManager = navigationManager;
        BusyOverlayService = busyOverlayService;
        PromptDialogService = promptDialogService;
    }

    /// <summary>
    /// Same as CreateOrLoadEntityAsync.
    /// </summary>
    public Task LoadOrCreateEntityAsync() => CreateOrLoadEntityAsync();

    /// <summary>
    /// Saves the entity; a new entity's page then moves to the entity's own address.
    /// </summary>
    public async Task TrySaveAsync()
    {
        // IsNew is read before saving because a save may set EditableEntityId, after which IsNew
        // would report false and the move would be skipped.
        var shouldNavigateToCanonicalUrl = ShouldUpdateUrlAfterSave();

        await SaveAsync();

        RefreshPageTitle();

        if (shouldNavigateToCanonicalUrl)
        {
            // Replacing the history entry keeps Back from returning to the new-entity address.
            NavigationManager.NavigateTo(GeneratePageUrl(), new NavigationOptions { ReplaceHistoryEntry = true });
        }
    }

    /// <summary>
    /// Deletes the entity once the user confirms.
    /// </summary>
    public Task TryDeleteAsync() => DeleteAndConfirmAsync();
}
