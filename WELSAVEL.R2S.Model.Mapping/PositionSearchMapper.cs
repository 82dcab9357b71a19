/*
 * Builds a position search result from its DTO; the optional position is converted to a Vector3D,
 * and the project resource id is read from the injected context at call time rather than from the
 * DTO.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Mapping;

public class PositionSearchMapper
{
    private readonly IProjectContext context;

    public PositionSearchMapper(IProjectContext context)
    {
        this.context = context;
    }

    public PositionSearchModel ToModelItem(PositionSearchDto dto)
    {
        return new PositionSearchModel
        {
            AssetId = dto.AssetId,
            Name = dto.DisplayName,
            Position = dto.Position?.ToVector3D(),
            AssetType = dto.AssetType,
            ProjectResourceId = context.ResourceId,
        };
    }
}
