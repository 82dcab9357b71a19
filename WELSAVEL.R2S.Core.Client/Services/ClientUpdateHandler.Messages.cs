/*
 * Maps a version status to its localised update message; virtual, so a handler may word it
 * differently.
 */
using WELSAVEL.R2S.Core.Client.Localisation;
using WELSAVEL.R2S.Core.DataTransfer.Constants;

namespace WELSAVEL.R2S.Core.Client.Services;

public abstract partial class ClientUpdateHandler
{
    public virtual string GetStatusMessage(ClientVersionStatus status)
    {
        // Any status other than the three update states gives an empty string.
        return status switch
        {
            ClientVersionStatus.UpdateAvailable => CoreClientStrings.ClientUpdateAvailable,
            ClientVersionStatus.UpdateRecommended => CoreClientStrings.ClientUpdateRecommended,
            ClientVersionStatus.UpdateRequired => CoreClientStrings.ClientUpdateRequired,
            _ => string.Empty
        };
    }
}
