using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Core.Client.Pages;

/// <summary>
/// A page view model of one entity, which it holds as a data transfer object.
/// </summary>
public abstract class SingleEntityPageViewModelBase<TDto> : SingleEntityPageViewModelBase
{
    /// <summary>
    /// Passes its services unchanged to the non-generic base.
    /// </summary>
    protected SingleEntityPageViewModelBase(NavigationManager navigationManager, BusyOverlayService busyOverlayService, PromptDialogService promptDialogService)
        : base(navigationManager, busyOverlayService, promptDialogService)
    {
    }

    /// <summary>
    /// Gets or sets the entity shown on the page.
    /// </summary>
    public TDto Item { get; set; } = default!;

    /// <summary>
    /// Prepares the view model when its page is shown.
    /// </summary>
    public virtual Task OnInitializedAsync()
    {
        // Does nothing by default. Derived pages override this to load Item.
        return Task.CompletedTask;
    }
}
