/*
 * Builds a new tagged asset from its DTO, a one-to-one copy of fourteen fields with no
 * conversions, and attaches the injected project context to it. Tilt and pan are copied as they
 * are, and each call returns a new object.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Mapping;

public class TaggedAssetMapper
{
    private readonly IProjectContext context;

    public TaggedAssetMapper(IProjectContext context)
    {
        this.context = context;
    }

    public TaggedAsset ToModelItem(TaggedAssetDto dto)
    {
        return new TaggedAsset(context)
        {
            ResourceId = dto.ResourceId,
            AssetId = dto.AssetId,
            AssetClassId = dto.AssetClassId,
            Name = dto.Name,
            Description = dto.Description,
            RowVersion = dto.RowVersion,
            ProjectId = dto.ProjectId,
            SurveyId = dto.SurveyId,
            SurveyDate = dto.SurveyDate,
            AssetType = dto.AssetType,
            TagHotspotId = dto.TagHotspotId,
            TaggedAssetType = dto.TaggedAssetType,
            Tilt = dto.Tilt,
            Pan = dto.Pan,
        };
    }
}
