/*
 * Holds the URL update state for a view: a counter that suppresses update notifications while it
 * is non-zero, the current URL view state, and cancellation sources for debounced and navigation
 * work.
 */
using WELSAVEL.R2S.R2SViewer.Core;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using System;
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Web;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class UrlUpdateBehaviour : IDisposable
{
    private readonly NavigationManager navigationManager;
    private uint suppressRequests;
    private Action viewChangedAction;
    private CancellationTokenSource debounceCancellationTokenSource;
    private CancellationTokenSource navigationCancellationTokenSource;

    public bool ShouldSuppressUrlUpdateNotifications => suppressRequests != 0;

    public bool IsAttached { get; }

    public NavigationManager NavigationManager => navigationManager;
    public View View { get; private set; }

    public UrlViewState UrlViewState { get; set; }

    /// <summary>
    /// Cancels and disposes the previous navigation source before replacing it, so work tied to the
    /// old token stops; a source that is already disposed is ignored.
    /// </summary>
    public void CreateToken()
    {
        try
        {
            navigationCancellationTokenSource?.Cancel();
            navigationCancellationTokenSource?.Dispose();
        }
        catch (ObjectDisposedException){}

        navigationCancellationTokenSource = new CancellationTokenSource();
    }
}
