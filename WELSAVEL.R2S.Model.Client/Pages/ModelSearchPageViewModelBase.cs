using WELSAVEL.R2S.Core.Client.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telerik.DataSource;

namespace WELSAVEL.R2S.Model.Client.Pages;

/// <summary>
/// Basic implementation for search pages.
/// </summary>
/// <typeparam name="T">Type of collection result items.</typeparam>
public abstract class ModelSearchPageViewModelBase<T> : PageViewModelBase
{
    int searchVersion = 0;
    protected abstract Task<PagedCollection<T>> SearchCoreAsync(DataSourceRequest request);

    /// <summary>
    /// Starts empty so Items yields nothing before the first search completes.
    /// </summary>
    private IEnumerable<T> filteredItems = Array.Empty<T>();

    public int PageSize { get; private set; } = 100;

    protected ModelSearchPageViewModelBase()
    {
    }

    /// <summary>
    /// Filtered collection of search result items.
    /// </summary>
    public IEnumerable<T> Items => this.filteredItems;

    /// <summary>
    /// Total count of items filtered by server side behavior and parameters.
    /// </summary>
    public int TotalItemCount { get; private set; }

    /// <summary>
    /// Searches for the specified request and assigns results to the presentation view layer.
    /// </summary>
    /// <param name="request">Data request parameters and filters.</param>
    /// <returns>Awaitable task.</returns>
    public async Task SearchAsync(DataSourceRequest request)
    {
        // Each call takes a new version so that only the latest search publishes results; an
        // earlier search that finishes after a newer one has started is discarded.
        searchVersion++;
        var capturedSearchVersion = this.searchVersion;

        var searchResult = await SearchCoreAsync(request);
        // Items and TotalItemCount are updated together, and only if no other search started
        // during the await.
        if (this.searchVersion == capturedSearchVersion)
        {
            ResetItems(searchResult);
            TotalItemCount = searchResult.TotalItemCount;
        }
    }

    protected virtual void ResetItems(IEnumerable<T> newItems)
    {
        this.filteredItems = newItems;
    }
}
