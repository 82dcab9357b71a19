using Codify.Common.Utility;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Contexts;

namespace WELSAVEL.R2S.Core.Client.Services;

#nullable enable

public partial class ErrorService
{
    /// <summary>
    /// All three are required; ShowException uses each of them.
    /// </summary>
    public ErrorService(SecurityContext security, NavigationManager navigationManager, ClientUpdateHandler clientUpdateHandler)
    {
        Param.RequireNotNull(security, nameof(security));
        Param.RequireNotNull(navigationManager, nameof(navigationManager));
        Param.RequireNotNull(clientUpdateHandler, nameof(clientUpdateHandler));

        this.security = security;
        this.navigationManager = navigationManager;
        this.clientUpdateHandler = clientUpdateHandler;
    }

    /// <summary>
    /// Raises <see cref="OnError"/> so that the layout shows the error to the user.
    /// </summary>
    public void ShowError(string title, string message)
    {
        // With no subscriber to OnError nothing is shown.
        OnError?.Invoke(this, new Utility.ErrorEventArgs { Title = title, Message = message });
    }

    /// <summary>
    /// Runs the action; an exception is written to the console and passed to <paramref name="onError"/>, but not shown to the user.
    /// </summary>
    public async Task WithErrorHandlingNoDialogAsync(Func<Task> action, Action<Exception>? onError = null)
    {
        Param.RequireNotNull(action, nameof(action));

        try
        {
            await action();
        }
        catch (Exception ex)
        {
            // The whole exception, stack trace included, goes to the console.
            Console.WriteLine(ex);
            // An exception thrown by onError is not caught and reaches the caller.
            onError?.Invoke(ex);
        }
    }
}
