/*
 * Minimal asset class view with its id, name and AssetType enum value.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class BasicAssetClassDto
{
    public Guid AssetClassId { get; set; }
    public string? Name { get; set; }
    public Constants.AssetType AssetType { get; set; }
}
