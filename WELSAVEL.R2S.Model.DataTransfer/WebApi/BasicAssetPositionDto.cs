namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// Simple position DTO for basic assets (similar to Vector3DModel but as a direct property)
/// </summary>
public class BasicAssetPositionDto
{
    /// <summary>
    /// Non-nullable coordinates, so an unset position reads as 0,0,0 rather than missing.
    /// </summary>
    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }
}
