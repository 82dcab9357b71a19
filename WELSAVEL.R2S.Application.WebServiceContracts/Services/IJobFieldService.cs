/*
 * Lists all job fields; MyAccountView.EditDto refers to one by JobFieldId.
 */
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.WebServiceContracts.Services;

public interface IJobFieldService
{
    Task<IList<JobFieldDto>> GetAllJobFields();
}
