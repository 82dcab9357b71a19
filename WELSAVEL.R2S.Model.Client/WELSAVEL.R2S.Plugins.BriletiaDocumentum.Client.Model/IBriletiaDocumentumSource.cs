/*
 * Declares an async check of whether BriletiaDocumentum is enabled for the project with the given
 * URL slug.
 */
namespace WELSAVEL.R2S.Plugins.BriletiaDocumentum.Client.Model;

public interface IBriletiaDocumentumSource
{
    Task<bool> GetIsEnabled(UrlSlug projectUrlSlug);
}
