// Stand-in for the R2S backend's licence check: it asks no licence server and always refuses, so the server
// reports that it has no valid licence.
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Authorization;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.WebServiceContracts.Faults;
using WELSAVEL.R2S.Core.WebServiceContracts.Services;

namespace R2S.Server.Services.Core;

public class LicenceService : ILicenceService
{
    [AllowAnonymous]
    public Task<LicenceDto> GetLicence()
    {
        throw new FaultException("This server has no valid licence.", new LicenceFault { LicenceStatus = LicenceStatus.Invalid });
    }
}
