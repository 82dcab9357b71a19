/*
 * Lists project-group requests in a Telerik grid with server-side paging, sorting and filtering,
 * and lets the user approve or reject them. Project group names are loaded once at initialisation
 * into a lookup by id. Each grid read turns the grid's request into a query sent to the admin
 * service. Approve and reject call the approval service, then refresh the grid and show a success
 * notification.
 */
using WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.Client.Shared;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.DataTransfer.ProjectGroup;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroupRequests
{
    [Route("admin/group-requests")]
    [RequireAuthentication(Permission = Permission.ManageServerSecuritySettings)]
    [RequireAuthentication(RequiresOwnedProjectGroups = true)]
    [Layout(typeof(Layouts.AdministrationLayout))]
    public partial class ProjectGroupRequests
    {
        [Inject]
        protected ServiceCaller<IProjectGroupApprovalService> ProjectGroupApprovalService { get; set; } = null!;

        [Inject]
        protected ServiceCaller<IProjectGroupAdminService> ProjectGroupAdminService { get; set; } = null!;

        [Inject]
        protected ErrorService ErrorService { get; set; } = null!;

        /// <summary>
        /// Filled in OnInitializedAsync and empty until that call returns.
        /// </summary>
        public Dictionary<ProjectGroupId, string> ProjectGroupNameById { get; set; } = new();

        public TelerikGrid<ProjectGroupRequestModel> Grid { get; set; } = null!;

        public RejectRequestDialog RejectRequestDialog { get; set; } = null!;

        public Notification NotificationReference { get; set; } = null!;

        private IList<BreadcrumbItem> BreadcrumbItems { get; set; } = [];

        [Inject]
        private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            var projectGroups = await ProjectGroupAdminService.CallAsync(service => service.GetAllProjectGroupLookups());
            // ToDictionary throws if two lookups share the same ProjectGroupId.
            ProjectGroupNameById = projectGroups.ToDictionary(pg => pg.ProjectGroupId, pg => pg.Name);
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // The breadcrumbs are rebuilt on every parameter set, before the grid state is
            // initialised.
            BreadcrumbItems = AdminBreadcrumbHelper.GetAdminBreadcrumbs(ApplicationClientStrings.Requests);

            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                await InitializeGridState();
            });
        }

        /// <summary>
        /// Grid read handler: the page, page size, each sort descriptor and the grid's filter are
        /// mapped onto one ProjectGroupRequestGridQuery. The service's page of results and total
        /// count are then written back into args.
        /// </summary>
        public async Task ReadItems(GridReadEventArgs args)
        {
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                var query = new ProjectGroupRequestGridQuery
                {
                    Page = args.Request.Page,
                    PageSize = args.Request.PageSize,
                    OrderClauses = args.Request.SortDescriptors.Select(sd => OrderClauseHelper.Get((ProjectGroupRequestColumn)sd.Member, sd.SortDirection)).ToList(),
                    Filter = FilterHelper.Get<ProjectGroupRequestColumn>(args.Request.GetFilterFunction())
                };

                var result = await ProjectGroupAdminService.CallAsync(service => service.FetchProjectGroupRequestGridItems(query));

                args.Data = MapToModelList(result);
                // Total is the count across all pages, not the length of Data, so the grid can
                // work out how many pages there are.
                args.Total = result.TotalItemCount;
            });

            // Runs after the error-handled block, so the component re-renders once for every read.
            StateHasChanged();
        }

        public async Task ApproveItem(ProjectGroupRequestId projectGroupRequestId)
        {
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                await ProjectGroupApprovalService.CallAsync(service => service.ApproveProjectGroupRequest(projectGroupRequestId));
                // The grid refresh and the notification come after the awaited service call, so if
                // that call throws neither of them runs.
                UpdateGrid();
                NotificationReference.ShowSuccess(ApplicationClientStrings.RequestApproved);
            });
        }

        public async Task RejectItem()
        {
            // The reason and id come from the dialog's current state and are read before the
            // service call. The id must already be set, and because this read sits outside the
            // error-handled block, a missing id is not routed through ErrorService.
            var rejectionReason = RejectRequestDialog.RejectReason;
            var projectGroupRequestId = RejectRequestDialog.ProjectGroupRequestId!.Value;

            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                await ProjectGroupApprovalService.CallAsync(service => service.RejectProjectGroupRequest(projectGroupRequestId, rejectionReason));
                UpdateGrid();
                NotificationReference.ShowSuccess(ApplicationClientStrings.RequestRejected);
            });
        }
    }
}
