using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial interface IDatasetState
{
    /// <summary>
    /// Whether the filters on metadata of the given type are shown.
    /// </summary>
    bool IsActive(MetadataType metadataType);

    /// <summary>
    /// Shows the filters on metadata of the given type.
    /// </summary>
    void Activate(MetadataType metadataType);

    /// <summary>
    /// Stops showing the filters on metadata of the given type.
    /// </summary>
    void Deactivate(MetadataType metadataType);
}
