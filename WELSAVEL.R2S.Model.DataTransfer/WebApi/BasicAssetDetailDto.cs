/*
 * Asset summary with id, name, description, AssetType, and the non-nullable id of its asset class.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class BasicAssetDetailDto
{
    public Guid AssetId { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public Constants.AssetType AssetType { get; set; }
    public Guid AssetClassId { get; set; }
}
