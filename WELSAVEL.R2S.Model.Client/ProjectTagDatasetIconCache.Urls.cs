using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client;

public partial class ProjectTagDatasetIconCache
{
    private const string ClientIconsPath = "_content/WELSAVEL.R2S.Model.Client/images/svg-icons/";

    /// <summary>
    /// The address of a tag dataset's icon: the uploaded icon of its project, or the client's default tag icon.
    /// </summary>
    public string GetIconUrl(TagDatasetId tagDatasetId)
    {
        var resourceName = GetIconResourceName(tagDatasetId);
        // Scans every loaded project's datasets. When none holds the id, Key is the default
        // ProjectId.
        var projectId = ProjectTagDatasetLookup.FirstOrDefault(project => project.Value.Any(tagDataset => tagDataset.TagDatasetId == tagDatasetId)).Key;

        // The bundled icon gets ".svg" appended, while the server path uses the stored name as it
        // is.
        return resourceName == DefaultTagIconResourceName || projectId == default
            ? $"{ClientIconsPath}{resourceName}.svg"
            : $"api/model/project/{projectId}/tags/icons/files/{resourceName}";
    }
}
