/*
 * Supplies the page's data and handlers. Each time parameters are set, the page loads the group's
 * requests through the admin service proxy, then tries to scroll to the element named by the URL
 * fragment. Approving asks for confirmation through the prompt dialog service and then calls the
 * approval service. Rejecting stores the chosen request in a field and opens the dialog; when the
 * dialog reports back, the page sends the reason with the stored request's id. Both paths reload
 * the list afterwards.
 */
using System;
using System.Threading.Tasks;
using WELSAVEL.R2S.Application.Client.Localisation;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using WELSAVEL.R2S.Core.Client.Shared;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.Client.Shared;
using WELSAVEL.R2S.Core.Client.Components;
using Codify.Common.Text;


namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup.Requests;

[Route("admin/project-groups/{EditableEntityId:int}/requests")]
[RequireAuthentication(Permission = Permission.ManageAllProjectGroups)]
[RequireAuthentication(RequiresOwnedProjectGroups = true)]
[Layout(typeof(ProjectGroupEditLayout))]
public partial class ProjectGroupRequestsEditPage
{
    [Inject]
    protected ServiceCaller<IProjectGroupAdminService> ProjectGroupAdminServiceProxy { get; set; } = default!;

    [Inject]
    protected ServiceCaller<IProjectGroupApprovalService> ProjectGroupApprovalService { get; set; } = default!;

    [Inject] 
    protected PromptDialogService PromptDialogService { get; set; } = default!;

    [Inject]
    protected IJSRuntime JSRuntime { get; set; } = default!;
    
    /// <summary>
    /// This flag is set only from the JS call's result, so a scroll that fails, for instance before
    /// the row exists, is tried again on a later call; once one succeeds, later calls do nothing.
    /// </summary>
    private bool hasScrolled;

    public RejectRequestDialog? RejectRequestDialog { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = default!;
    
    public IList<ProjectGroupRequestDto>? Requests { get; set; }
    
    /// <summary>
    /// This field holds the request between opening the reject dialog and the dialog's OnReject
    /// callback, so only one rejection can be pending; a second Reject click replaces it.
    /// </summary>
    private ProjectGroupRequestDto? request;

    private async Task Refresh()
    {
        this.Requests = await ProjectGroupAdminServiceProxy.CallAsync(service =>
            service.GetProjectGroupRequests(ProjectGroupId.Value));

        // A re-render is requested here because Refresh also runs from button handlers after a
        // service call.
        StateHasChanged();
    }
    
    protected override async Task OnParametersSetAsync()
    {
        await Refresh();
        
        // The scroll is tried both here and after the first render; the first attempt that finds
        // the element sets hasScrolled.
        await TryScrollToFragment();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
            return;

        await TryScrollToFragment();
    }
    
    private async Task TryScrollToFragment()
    {
        var uri = new Uri(NavigationManager.Uri, UriKind.Absolute);
        // For a URL ending in "/requests#request-42", Fragment is "#request-42", and trimming
        // gives "request-42", which matches a row id.
        var fragment = uri.Fragment?.TrimStart('#');

        if (string.IsNullOrWhiteSpace(fragment) || hasScrolled)
            return;

        // The JS function's boolean result records whether the element was found and scrolled to.
        var success = await JSRuntime.InvokeAsync<bool>("scrollToElement", fragment);
        hasScrolled = success;
    }
    
    private async Task ApproveRequest(ProjectGroupRequestDto request)
    {
        // The request's name is formatted into the confirmation text; if the user declines,
        // nothing is sent and the list is not reloaded.
        if (await PromptDialogService.ShowQuestionMessageBoxAsync(ApplicationClientStrings.AreYouSure, string.Format(ApplicationClientStrings.AreYouSureApprove, request.Name)))
        {
            await ProjectGroupApprovalService.CallAsync(service =>
                service.ApproveProjectGroupRequest(request.ProjectGroupRequestId!.Value));
            await Refresh();
        }
    }
    
    private async Task HandleRejectRequest(ProjectGroupRequestDto request)
    {
        this.request = request;
        await RejectRequestDialog!.ShowAsync(request.Name);
    }
    
    private async Task OnRejectRejectionReason()
    {
        // The reason is read from the dialog at the moment it invokes OnReject and is sent with
        // the request stored by HandleRejectRequest.
        var rejectionReason = RejectRequestDialog!.RejectReason;
        await ProjectGroupApprovalService.CallAsync(service =>
            service.RejectProjectGroupRequest(request!.ProjectGroupRequestId!.Value, rejectionReason));
        await Refresh();
    }
}
