// Stand-in for the R2S backend: the job fields users choose from, read from appsettings.json.
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;

namespace R2S.Server.Services.Application;

public class JobFieldService(InMemoryStore store, ApplicationStore applicationStore) : IJobFieldService
{
    public Task<IList<JobFieldDto>> GetAllJobFields()
    {
        lock (store)
        {
            IList<JobFieldDto> jobFields = applicationStore.JobFields
                .Select(jobField => new JobFieldDto { JobFieldId = jobField.JobFieldId, Name = jobField.Name })
                .ToList();
            return Task.FromResult(jobFields);
        }
    }
}
