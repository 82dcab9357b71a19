namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// DTO for creating a new asset class
/// </summary>
public class CreateAssetClassDto
{
    public string? Name { get; set; }
    
    /// <summary>
    /// Non-nullable enum; if omitted, it takes the enum's zero value.
    /// </summary>
    public Constants.AssetType AssetType { get; set; }
}
