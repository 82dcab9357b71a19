/*
 * Feeds the dataset icon list page: it fetches every icon through the admin service proxy, wraps
 * each in an overview row view model, and gives the page its title.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons;

public partial class DatasetIconsPageViewModel
{
    protected override async Task<IList<DatasetIconDto>> GetDtosFromServerAsync()
    {
        return await datasetIconsAdminServiceProxy.CallAsync(service => service.GetAllIcons());
    }

    protected override DatasetIconOverviewViewModel AsViewModel(DatasetIconDto dto) => new(dto);

    protected override string GetPageTitle() => ApplicationClientStrings.DatasetIcons;
}
