/*
 * Fetches relative date filter periods from a remote service through a service caller, then
 * converts each returned item to a domain model with the mapper.
 */
using Codify.Common.WebServices;
using WELSAVEL.R2S.Model.Mapping;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source.Remote;

public partial class RemoteRelativeDateFilterPeriodSource : IRelativeDateFilterPeriodSource
{
  private readonly IProjectContext context;
  private readonly IServiceCaller<IRelativeDateFilterPeriodService> relativeDateFilterPeriodService;
  private readonly RelativeDateFilterPeriodMapper mapper;

  public async Task<IList<RelativeDateFilterPeriod>> GetRelativeDateFilterPeriods()
  {

    var result = await this.relativeDateFilterPeriodService.CallAsync(service => service.GetRelativeDateFilterPeriods());

    // ToList runs the mapping once and returns a list with one domain item per service item, in
    // the order the service returned them.
    return result
      .Select(x => this.mapper.MapToDomainModel(x))
      .ToList();

  }

}
