/*
 * Describes an asset image with its asset id and name, optional 3D position and orientation, area
 * location, survey name, capture date, and full-size and thumbnail URIs.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class AssetImageDto
{
    public Guid AssetId { get; set; }
    public string? Name { get; set; }
    
    public Vector3DModel? Position { get; set; }
    public double? OrientationDirection { get; set; }
    
    public string? AreaLocation { get; set; }
    public string? SurveyName { get; set; }
    public DateTime? CaptureDate { get; set; }
    
    public string? FullSizeUri { get; set; }
    public string? ThumbnailUri { get; set; }
}
