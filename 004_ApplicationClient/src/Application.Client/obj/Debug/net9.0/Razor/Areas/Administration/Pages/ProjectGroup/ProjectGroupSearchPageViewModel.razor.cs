using WELSAVEL.R2S.Application.Client.Pages;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;
public class ProjectGroupSearchPageViewModel : ServerSearchPageViewModelBase<ProjectGroupSearchDto, ProjectGroupOverviewViewModel>
{
		private readonly ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy;
		public ProjectGroupSearchPageViewModel(IProjectGroupAdminService projectGroupAdminService, IPromptDialogService promptDialogService, NavigationManager navigationManager, IApplicationSyncService applicationSyncService, IAnalyticsService analyticsService)
		:
		base(promptDialogService, navigationManager, applicationSyncService, analyticsService)
		{
				this.projectGroupAdminServiceProxy = new(() => new(projectGroupAdminService));
		}
		public override string CreateFilter()
		{
			return String.Empty;
		}
}
