/*
 * Tracks which metadata types are active as a set, so activating twice or deactivating an inactive
 * type changes nothing.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class DatasetState
{
    private readonly HashSet<MetadataType> activeMetadataTypes = new();

    public bool IsActive(MetadataType metadataType) => activeMetadataTypes.Contains(metadataType);

    public void Activate(MetadataType metadataType) => activeMetadataTypes.Add(metadataType);

    public void Deactivate(MetadataType metadataType) => activeMetadataTypes.Remove(metadataType);
}
