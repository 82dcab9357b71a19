/*
 * Keeps the given version source in VersionSource after passing it to Param.RequireNotNull.
 */
using Codify.Common.Utility;

namespace WELSAVEL.R2S.Core.Client.Services;

public partial class ClientVersionStatusService
{
    public ClientVersionStatusService(IVersionSource versionSource)
    {
        Param.RequireNotNull(versionSource, nameof(versionSource));

        VersionSource = versionSource;
    }
}
