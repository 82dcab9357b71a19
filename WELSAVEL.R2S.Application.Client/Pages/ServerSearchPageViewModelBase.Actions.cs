namespace WELSAVEL.R2S.Application.Client.Pages;

public abstract partial class ServerSearchPageViewModelBase<TDto, TViewModel>
{
    /// <summary>
    /// Loads the next items of a search the server answers page by page; a search that gets all its items at once
    /// has nothing more to load.
    /// </summary>
    public virtual Task LoadMoreItemsAsync()
    {
        // The default suits searches whose SearchAsync already loads every item.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Deletes the item on the server; a page whose items cannot be deleted does not offer it.
    /// </summary>
    public virtual Task DeleteItemAsync(TViewModel model)
    {
        // Pages that delete must override this. The default throws.
        throw new NotSupportedException();
    }

    /// <summary>
    /// Gets the filter text the search sends to the server; empty for all items.
    /// </summary>
    public virtual string CreateFilter()
    {
        // An empty string means no filter.
        return string.Empty;
    }
}
