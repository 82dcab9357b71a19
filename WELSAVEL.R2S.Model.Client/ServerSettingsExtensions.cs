using WELSAVEL.R2S.Core.Client.Properties;

namespace WELSAVEL.R2S.Model.Client;

// Members of the server settings that only the model client reads.
public static class ServerSettingsExtensions
{
    extension(ServerSettings serverSettings)
    {
        /// <summary>
        /// The older name of the settings the client reads: the server settings themselves.
        /// </summary>
        public ServerSettings ClientSettings => serverSettings;

        /// <summary>
        /// The address resources (icons, files) are fetched from: the server's address, or the client's own origin when none is set.
        /// </summary>
        public string ResourceRetrievalPath => (serverSettings.ServerUrl ?? string.Empty).TrimEnd('/');
    }
}
