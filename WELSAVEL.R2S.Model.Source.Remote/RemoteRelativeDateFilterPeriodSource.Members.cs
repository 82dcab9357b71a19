/*
 * Holds the project context, an IRelativeDateFilterPeriodService caller and a
 * RelativeDateFilterPeriodMapper for reading relative date filter periods. The constructor only
 * stores the two arguments and builds the mapper.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteRelativeDateFilterPeriodSource
{
    public RemoteRelativeDateFilterPeriodSource(IProjectContext context, IServiceCaller<IRelativeDateFilterPeriodService> relativeDateFilterPeriodService)
    {
        this.context = context;
        this.relativeDateFilterPeriodService = relativeDateFilterPeriodService;
        mapper = new RelativeDateFilterPeriodMapper();
    }
}
