/*
 * Server-search view model for the project group administration page. It keeps a caller for the
 * project group admin service, which is passed in through the constructor.
 */
using WELSAVEL.R2S.Application.Client.Pages;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;
public partial class ProjectGroupSearchPageViewModel : ServerSearchPageViewModelBase<ProjectGroupSearchDto, ProjectGroupOverviewViewModel>
{
		private readonly ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy;
		public ProjectGroupSearchPageViewModel(ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy)
		{
				this.projectGroupAdminServiceProxy = projectGroupAdminServiceProxy;
		}
		/// <summary>
		/// Returns String.Empty on every call and ignores any search input the page may hold.
		/// </summary>
		public override string CreateFilter()
		{
			return String.Empty;
		}
}
