namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// Represents the bounding box of a basic components / assets
/// </summary>
public class BasicBoundingBoxDto
{
    /// <summary>
    /// Each bound is nullable on its own, so a box can arrive only partly filled.
    /// </summary>
    public double? MinWorldX { get; set; }
    public double? MinWorldY { get; set; }
    public double? MinWorldZ { get; set; }
    
    public double? MaxWorldX { get; set; }
    public double? MaxWorldY { get; set; }
    public double? MaxWorldZ { get; set; }
}
