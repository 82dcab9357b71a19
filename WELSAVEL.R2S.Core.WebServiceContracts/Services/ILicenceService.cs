/*
 * Service contract that fetches the server's licence as a LicenceDto.
 */
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Core.WebServiceContracts.Services;

public interface ILicenceService
{
    Task<LicenceDto> GetLicence();
}
