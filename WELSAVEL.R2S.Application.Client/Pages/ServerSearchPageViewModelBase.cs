/*
 * Base for search pages: a subclass supplies server DTOs and a per-item mapping. SearchAsync
 * combines them to rebuild the displayed list.
 */
using WELSAVEL.R2S.Core.Client.Pages;

namespace WELSAVEL.R2S.Application.Client.Pages;

public abstract partial class ServerSearchPageViewModelBase<TDto, TViewModel> : PageViewModelBase
{
    protected ServerSearchPageViewModelBase()
    {
        Items = new List<TViewModel>();
        RefreshPageTitle();
    }

    public IList<TViewModel> Items { get; set; }
    public async Task SearchAsync()
    {
        var results = await GetDtosFromServerAsync();
        // The list is replaced as a whole rather than changed in place, so earlier references keep
        // the old results.
        Items = results.Select(AsViewModel).ToList();
    }

    protected abstract Task<IList<TDto>> GetDtosFromServerAsync();
    protected abstract TViewModel AsViewModel(TDto dto);
}
