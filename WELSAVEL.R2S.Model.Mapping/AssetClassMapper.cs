/*
 * Converts asset class DTOs and asset class dataset DTOs into new model objects by plain field
 * copies, with no state shared between calls.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class AssetClassMapper
{
    public AssetClass ToModelItem(AssetClassDto dto)
    {
        return new AssetClass
        {
            AssetClassId = dto.AssetClassId,
            ResourceId = dto.ResourceId,
            ProjectId = dto.ProjectId,
            Name = dto.Name,
            Description = dto.Description,
            Icon = dto.Icon,
            RowVersion = dto.RowVersion,
        };
    }

    /// <summary>
    /// The overload is chosen by argument type; the dataset form keeps only the class ID, the asset
    /// type and the name.
    /// </summary>
    public AssetClassDataset ToModelItem(AssetClassDatasetDto dto)
    {
        return new AssetClassDataset
        {
            AssetClassId = dto.AssetClassId,
            AssetType = dto.AssetType,
            Name = dto.Name,
        };
    }
}
