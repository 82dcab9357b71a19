/*
 * Records each address the app navigates to, starting with the address that is current at
 * construction. Once the list grows past MaxSize, the oldest entry is dropped. Dispose unhooks the
 * handler from LocationChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

/// <summary>
/// Remembers the addresses the user has visited, so a page can offer to go back.
/// </summary>
public partial class NavigationStack
{
    public NavigationStack(NavigationManager navigationManager)
    {
        this.navigationManager = navigationManager;
        history = new List<string> { navigationManager.Uri };
        navigationManager.LocationChanged += NavigationManager_LocationChanged;
    }

    public void Dispose()
    {
        navigationManager.LocationChanged -= NavigationManager_LocationChanged;
    }

    private void NavigationManager_LocationChanged(object? sender, LocationChangedEventArgs e)
    {
        // Going again to the latest address adds no entry, but a repeat of an older address is
        // still added.
        if (history.Count > 0 && history[^1] == e.Location)
        {
            return;
        }

        history.Add(e.Location);
        if (history.Count > MaxSize)
        {
            history.RemoveAt(0);
        }
    }
}
