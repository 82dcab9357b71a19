/*
 * Service contract that returns relative date filter period DTOs and takes no parameters.
 */
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.WebServiceContracts.Services;

public interface IRelativeDateFilterPeriodService
{
    Task<IList<RelativeDateFilterPeriodDto>> GetRelativeDateFilterPeriods();
}
