namespace WELSAVEL.R2S.Model.Client.Services;

/// <summary>
/// Passes messages from view models to the notification shown by their page.
/// </summary>
public class NotificationService
{
    public event EventHandler<NotificationEventArgs>? Notified;

    /// <summary>
    /// Runs on the caller's thread. With no subscriber the message is dropped. The id is passed
    /// through unchanged for subscribers to match.
    /// </summary>
    public void ErrorMessage(string notificationId, string message) =>
        Notified?.Invoke(this, new NotificationEventArgs(notificationId, message, true));
}

public class NotificationEventArgs(string notificationId, string message, bool isError) : EventArgs
{
    public string NotificationId { get; } = notificationId;

    public string Message { get; } = message;

    public bool IsError { get; } = isError;
}
