/*
 * Maps each dataset type to how the viewer draws it, as tags or as tasks, and falls back to tags.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

/// <summary>
/// How the viewer shows each type of tag dataset: as tags or as tasks.
/// </summary>
public static class R2SViewerTagDatasetTypeDictionary
{
    public const string MapTag = "Tag";
    public const string MapTask = "Task";

    public static readonly IReadOnlyDictionary<DatasetType, string> ViewerTypes = new Dictionary<DatasetType, string>
    {
        { DatasetType.Data, MapTag },
        { DatasetType.Construction, MapTask },
        { DatasetType.Inspection, MapTask }
    };

    /// <summary>
    /// A null or unlisted type gives MapTag. For example, Construction gives "Task", and null gives
    /// "Tag".
    /// </summary>
    public static string GetViewerType(DatasetType? datasetType) =>
        datasetType is { } type && ViewerTypes.TryGetValue(type, out var viewerType) ? viewerType : MapTag;

    /// <summary>
    /// This extension block gives every TagDatasetName a TagDatasetType property that is derived
    /// from its DatasetType.
    /// </summary>
    extension(TagDatasetName tagDataset)
    {
        public string TagDatasetType => GetViewerType(tagDataset.DatasetType);
    }
}
