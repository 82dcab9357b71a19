/*
 * Client view model for the dataset icon administration page, built on the server-search base.
 * Deleting and renaming go through a caller that wraps the icons admin service, and
 * LoadMoreItemsAsync returns at once without loading anything.
 */
using WELSAVEL.R2S.Application.Client.Pages;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons;
public partial class DatasetIconsPageViewModel : ServerSearchPageViewModelBase<DatasetIconDto, DatasetIconOverviewViewModel>
{
		private readonly ServiceCaller<IDatasetIconsAdminService> datasetIconsAdminServiceProxy;
		public DatasetIconsPageViewModel(ServiceCaller<IDatasetIconsAdminService> datasetIconsAdminServiceProxy)
		{
				this.datasetIconsAdminServiceProxy = datasetIconsAdminServiceProxy;
		}
	public override Task LoadMoreItemsAsync()
	{
		return Task.CompletedTask;
	}
	public override async Task DeleteItemAsync(DatasetIconOverviewViewModel model)
	{
		// Read-only icons are skipped with no service call and no message to the caller.
		if (!model.IsReadOnly)
		{
			// The service finds the icon by its file name.
			await datasetIconsAdminServiceProxy.CallAsync(service => service.DeleteIcon(model.FileName));
		}
	}
	public async Task RenameDatasetIconAsync(string oldResourceName, string newResourceName)
	{
		await datasetIconsAdminServiceProxy.CallAsync(service => service.EditIcon(oldResourceName, newResourceName));
	}
}
