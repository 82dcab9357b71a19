using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

/// <summary>
/// Keeps the query of the page address in step with the view: position, rotation, zoom, view mode and selection.
/// </summary>
public partial class UrlUpdateBehaviour
{
    /// <summary>
    /// Quiet time before a debounced write, e.g. changes at 0, 100 and 250 ms write once at 550 ms.
    /// </summary>
    private static readonly TimeSpan UpdateDelay = TimeSpan.FromMilliseconds(300);

    public UrlUpdateBehaviour(NavigationManager navigationManager)
    {
        this.navigationManager = navigationManager;
        UrlViewState = new UrlViewState { ViewMode = ViewMode.Asset };
        // Changes coming from the view are always debounced, never written at once.
        viewChangedAction = () => NotifyUrlChanged(false);
    }

    public void Attach(View view)
    {
        // Detaches the previous view so it no longer writes the address. Attaching the same view
        // twice leaves one handler.
        if (View is not null)
        {
            View.ViewChanged -= View_ViewChanged;
        }

        View = view;
        View.ViewChanged += View_ViewChanged;
    }

    /// <summary>
    /// Stops writing the address until as many <see cref="ResumeUrlUpdateNotifications"/> have been called.
    /// </summary>
    public void SuppressUrlUpdateNotifications() => Interlocked.Increment(ref suppressRequests);

    public void ResumeUrlUpdateNotifications()
    {
        // An extra Resume has no effect; the count never drops below zero.
        if (suppressRequests > 0)
        {
            Interlocked.Decrement(ref suppressRequests);
        }
    }

    /// <summary>
    /// Drops an address update that is waiting to be written.
    /// </summary>
    public void PauseUrlUpdateNotifications() => debounceCancellationTokenSource?.Cancel();

    /// <summary>
    /// Writes the view into the address, at once or once the view has been still for a moment.
    /// </summary>
    public void NotifyUrlChanged(bool immediately)
    {
        // Nothing is written while any suppress request is open or no view is attached.
        if (View is null || ShouldSuppressUrlUpdateNotifications)
        {
            return;
        }

        // Cancels any pending write, so only the latest request writes.
        debounceCancellationTokenSource?.Cancel();
        if (immediately)
        {
            WriteUrl();
            return;
        }

        var cancellationTokenSource = new CancellationTokenSource();
        debounceCancellationTokenSource = cancellationTokenSource;
        // The continuation also runs for a cancelled delay, so the write checks IsCanceled. It
        // runs on the caller's scheduler.
        _ = Task.Delay(UpdateDelay, cancellationTokenSource.Token).ContinueWith(
            task =>
            {
                if (!task.IsCanceled)
                {
                    WriteUrl();
                }
            },
            TaskScheduler.Current);
    }

    /// <summary>
    /// Takes over what the given state holds and writes it into the address.
    /// </summary>
    public Task UpdateViewStateWithInfoFromQuery(UrlViewState urlViewState)
    {
        // Only values present in the given state overwrite; null fields keep what this state
        // already holds.
        UrlViewState.Position = urlViewState.Position ?? UrlViewState.Position;
        UrlViewState.Yaw = urlViewState.Yaw ?? UrlViewState.Yaw;
        UrlViewState.Pitch = urlViewState.Pitch ?? UrlViewState.Pitch;
        UrlViewState.Roll = urlViewState.Roll ?? UrlViewState.Roll;
        UrlViewState.Zoom = urlViewState.Zoom ?? UrlViewState.Zoom;
        UrlViewState.ViewMode = urlViewState.ViewMode ?? UrlViewState.ViewMode;
        UrlViewState.AssetId = urlViewState.AssetId ?? UrlViewState.AssetId;

        // View settings are applied only while a view is attached.
        if (urlViewState.View is { } settings && View is not null)
        {
            View.MoveSpeed = settings.MoveSpeed;
            View.NearFarOverride = settings.NearFarOverride;
        }

        // Written at once, without the debounce delay.
        NotifyUrlChanged(true);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        if (View is not null)
        {
            View.ViewChanged -= View_ViewChanged;
        }

        // Cancels a pending debounced write so it does not fire after disposal.
        debounceCancellationTokenSource?.Cancel();
        navigationCancellationTokenSource?.Cancel();
    }

    private void View_ViewChanged(object? sender, EventArgs e) => viewChangedAction();

    /// <summary>
    /// Needs an attached View; callers check for it first.
    /// </summary>
    private void WriteUrl()
    {
        var queryBuilder = new ViewerQueryBuilder();
        queryBuilder.AddPosition(View.Position.X, View.Position.Y, View.Position.Z);
        queryBuilder.AddRotation(View.Yaw, View.Pitch, View.Roll, false);
        queryBuilder.AddZoom(View.Zoom);
        queryBuilder.AddViewMode(View.ViewMode);
        if (View.SelectedTagId is { } selectedTagId)
        {
            queryBuilder.AddSelectedTagId(selectedTagId);
        }

        if (View.PointCloudId is { } pointCloudId)
        {
            queryBuilder.AddPointCloudId(pointCloudId);
        }

        // Keeps the path and replaces the whole query, so any other parameters in the address are
        // dropped.
        var uri = navigationManager.Uri.Split('?')[0] + queryBuilder;
        // An unchanged address is not navigated to again.
        if (uri != navigationManager.Uri)
        {
            // Replaces the current history entry, so moving the view does not fill the browser's
            // back list.
            navigationManager.NavigateTo(uri, new NavigationOptions { ReplaceHistoryEntry = true });
        }
    }
}
