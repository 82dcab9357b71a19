/*
 * Looks up a project's title by URL slug and builds the RemoteProjectContext for a project. The
 * context is given the shared HttpClient, a long list of service callers and this source itself.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteProjectSource
{
    public async Task<string> GetProjectTitleFromUrl(UrlSlug urlSlug)
    {
        return await GetProjectTitle(urlSlug);
    }

    /// <summary>
    /// Creates the context of a project, with the remote sources of its data.
    /// </summary>
    private RemoteProjectContext CreateProjectContext(ProjectId projectId, Guid resourceId, UrlSlug urlSlug)
    {
        // Passing this gives each context a reference back to the source that made it. The project
        // id, resource Guid and slug come first to identify the project. The callers follow in the
        // order the RemoteProjectContext constructor declares, so adding a service means changing
        // both places.
        return new RemoteProjectContext(projectId, resourceId, urlSlug, httpClient,
            assetServiceCaller, assetClassServiceCaller, projectServiceCaller, structureFolderServiceCaller,
            tagDatasetServiceCaller, tagServiceCaller, tagAttachmentServiceCaller, tagHotspotServiceCaller,
            tagMetadataServiceCaller, hotspotServiceCaller, assetMetadataServiceCaller, markupServiceCaller,
            measurementServiceCaller, annotationServiceCaller, pointCloudServiceCaller, tagConnectionServiceCaller,
            componentServiceCaller, surveyServiceCaller, tagDatasetMetadataSchemaServiceCaller, relativeDateFilterPeriodServiceCaller,
            metadataFilterPresetServiceCaller, iconServiceCaller, this);
    }
}
