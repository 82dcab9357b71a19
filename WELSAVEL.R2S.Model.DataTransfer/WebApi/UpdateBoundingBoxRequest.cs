using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// Request to update a bounding box of a Tag dataset.
/// </summary>
public class UpdateBoundingBoxRequest
{
    /// <summary>
    /// The min coordinate in X, Y, Z of the bounding box.
    /// </summary>
    public Vector3Dto Min { get; set; }

    /// <summary>
    /// The max coordinate in X, Y, Z of the bounding box.
    /// </summary>
    public Vector3Dto Max { get; set; }
}
