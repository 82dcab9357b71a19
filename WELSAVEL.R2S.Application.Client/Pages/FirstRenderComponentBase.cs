namespace WELSAVEL.R2S.Application.Client.Pages;

/// <summary>
/// A component that does work once it has been shown for the first time, for example loading data it does not need
/// to render its first frame.
/// </summary>
public abstract class FirstRenderComponentBase : ComponentBase
{
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            await OnAfterFirstRenderAsync();
            // This forces a second render, so that data loaded after the first frame shows without
            // waiting for some other state change.
            StateHasChanged();
        }
    }

    /// <summary>
    /// Called once, after the component has been rendered for the first time.
    /// </summary>
    protected virtual Task OnAfterFirstRenderAsync()
    {
        return Task.CompletedTask;
    }
}
