/*
 * Builds a new relative date filter period from its DTO by copying its id, resource id,
 * description, offset and period type one to one.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class RelativeDateFilterPeriodMapper
{
    public RelativeDateFilterPeriod MapToDomainModel(RelativeDateFilterPeriodDto dto)
    {
        return new RelativeDateFilterPeriod
        {
            RelativeDateFilterPeriodId = dto.RelativeDateFilterPeriodId,
            ResourceId = dto.ResourceId,
            Description = dto.Description,
            Offset = dto.Offset,
            PeriodType = dto.PeriodType,
        };
    }
}
