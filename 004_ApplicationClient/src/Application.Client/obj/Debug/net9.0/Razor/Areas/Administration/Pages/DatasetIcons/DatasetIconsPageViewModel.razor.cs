using WELSAVEL.R2S.Application.Client.Pages;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons;
public class DatasetIconsPageViewModel : ServerSearchPageViewModelBase<DatasetIconDto, DatasetIconOverviewViewModel>
{
		private readonly ServiceCaller<IDatasetIconsAdminService> datasetIconsAdminServiceProxy;
		public DatasetIconsPageViewModel(IDatasetIconsAdminService datasetIconsAdminService, IPromptDialogService promptDialogService, NavigationManager navigationManager, IApplicationSyncService applicationSyncService, IAnalyticsService analyticsService)
		:
		base(promptDialogService, navigationManager, applicationSyncService, analyticsService)
		{
				this.datasetIconsAdminServiceProxy = new(() => new(datasetIconsAdminService));
		}
	public override Task LoadMoreItemsAsync()
	{
		return Task.CompletedTask;
	}
	public override async Task DeleteItemAsync(DatasetIconOverviewViewModel model)
	{
		if (!model.IsReadOnly)
		{
			await datasetIconsAdminServiceProxy.CallAsync(service => service.DeleteIcon(model.FileName));
		}
	}
	public async Task RenameDatasetIconAsync(string oldResourceName, string newResourceName)
	{
		await datasetIconsAdminServiceProxy.CallAsync(service => service.EditIcon(oldResourceName, newResourceName));
	}
}
