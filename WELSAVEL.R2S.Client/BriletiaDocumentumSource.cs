using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Plugins.BriletiaDocumentum.Client.Model;

namespace WELSAVEL.R2S.Client;

/// <summary>
/// Whether the BriletiaDocumentum plugin is enabled for a project. The plugin is not part of this application, so it is
/// enabled for none.
/// </summary>
public class BriletiaDocumentumSource : IBriletiaDocumentumSource
{
    public Task<bool> GetIsEnabled(UrlSlug projectUrlSlug) => Task.FromResult(false);
}
