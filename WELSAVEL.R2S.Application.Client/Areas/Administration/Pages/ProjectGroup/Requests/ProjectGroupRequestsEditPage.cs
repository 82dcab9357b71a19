/*
 * Renders the review page for a project group's membership requests: a localized page title, then
 * one of three states. While the view model has not created or loaded its entity, a loader shows.
 * When Requests is null or empty, a localized message shows instead. Otherwise each request
 * becomes a row with an avatar, name, email, justification, an optional new-user warning, and
 * Reject and Approve buttons wired to handlers in the partial class. The reject dialog follows the
 * list, and its instance is captured into RejectRequestDialog so that HandleRejectRequest can open
 * it.
 */
using System.Linq;
using Codify.Common.Text;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.Client.Shared;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Shared;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup.Requests;

public partial class ProjectGroupRequestsEditPage : ProjectGroupEditTabPage
{
    /// <summary>
    /// The first argument of each builder call is the sequence number Blazor's diff uses to match
    /// frames between renders, so each call site keeps one fixed number, and calls inside the loop
    /// repeat theirs on every pass.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        #pragma warning disable 1998
        // The page title is set before the branch, so it appears in all three states.
        __builder.OpenComponent<PageTitle>(0);
        __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(async (__builder2) => {
            __builder2.AddContent(2, (string)((IStringLocalizer)Loc)["RequestsToRegister"]);
        }
        ));
        __builder.CloseComponent();
        // This check comes first, so the loader wins even when Requests already holds items.
        if (!ViewModel.HasCreatedOrLoadedEntity)
        {
            __builder.OpenComponent<Loader>(3);
            __builder.CloseComponent();
        }
        else if (this.Requests == null || !this.Requests.Any())
        {
            // This branch is reached once loading is done but Requests is null, for example before
            // Refresh has returned, or has no items.
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "container col-md-12");
            __builder.AddAttribute(6, "b-in2dkq1r4i");
            __builder.OpenElement(7, "p");
            __builder.AddAttribute(8, "b-in2dkq1r4i");
            __builder.AddContent(9, (string)((IStringLocalizer)Loc)["NoMembershipRequestsToReview"]);
            __builder.CloseElement();
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "container col-md-12");
            __builder.AddAttribute(12, "b-in2dkq1r4i");
            foreach (var request in Requests)
            {
                __builder.OpenElement(13, "div");
                __builder.AddAttribute(14, "class", "invite-row");
                // The row id is "request-" plus the request's id, so id 42 gives "request-42";
                // TryScrollToFragment looks up this id from the URL fragment.
                __builder.AddAttribute(15, "id", "request-" + (request.ProjectGroupRequestId).ToString());
                __builder.AddAttribute(16, "b-in2dkq1r4i");
                __builder.OpenElement(17, "div");
                __builder.AddAttribute(18, "class", "d-flex justify-content-center align-items-center");
                __builder.AddAttribute(19, "b-in2dkq1r4i");
                // The avatar is built from DisplayName, while the text below shows Name.
                __builder.OpenComponent<WELSAVEL.R2S.Core.Client.Shared.Avatar>(20);
                __builder.AddAttribute(21, "NameOrEmail", ((string)(request.DisplayName)));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(22, "\r\n\r\n            ");
                __builder.OpenElement(23, "div");
                __builder.AddAttribute(24, "b-in2dkq1r4i");
                __builder.OpenElement(25, "div");
                __builder.AddAttribute(26, "b-in2dkq1r4i");
                __builder.OpenElement(27, "b");
                __builder.AddAttribute(28, "b-in2dkq1r4i");
                __builder.AddContent(29, (string)((IStringLocalizer)Loc)["Name"]);
                __builder.AddContent(30, ":");
                __builder.CloseElement();
                __builder.AddContent(31, " ");
                __builder.AddContent(32, request.Name);
                __builder.CloseElement();
                __builder.AddMarkupContent(33, "\r\n                ");
                __builder.OpenElement(34, "div");
                __builder.AddAttribute(35, "b-in2dkq1r4i");
                __builder.OpenElement(36, "b");
                __builder.AddAttribute(37, "b-in2dkq1r4i");
                __builder.AddContent(38, (string)((IStringLocalizer)Loc)["EmailAddress"]);
                __builder.AddContent(39, ":");
                __builder.CloseElement();
                __builder.AddContent(40, " ");
                __builder.AddContent(41, request.EmailAddress);
                __builder.CloseElement();
                __builder.AddMarkupContent(42, "\r\n                ");
                __builder.OpenElement(43, "div");
                __builder.AddAttribute(44, "b-in2dkq1r4i");
                __builder.OpenElement(45, "b");
                __builder.AddAttribute(46, "b-in2dkq1r4i");
                __builder.AddContent(47, (string)((IStringLocalizer)Loc)["Justification"]);
                __builder.AddContent(48, ":");
                __builder.CloseElement();
                __builder.AddContent(49, " ");
                __builder.AddContent(50, request.Justification);
                __builder.CloseElement();
                // The warning box is added only for requests flagged IsNewUser; other rows end
                // after the justification.
                if (request.IsNewUser)
                {
                    __builder.OpenElement(51, "div");
                    __builder.AddAttribute(52, "class", "alert alert-warning mt-3 mb-0");
                    __builder.AddAttribute(53, "role", "alert");
                    __builder.AddAttribute(54, "b-in2dkq1r4i");
                    __builder.AddContent(55, (string)((IStringLocalizer)Loc)["NewUserWarning"]);
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(56, "\r\n\r\n            ");
                __builder.OpenElement(57, "div");
                __builder.AddAttribute(58, "class", "d-flex gap-3 align-items-end justify-content-end flex-grow-1");
                __builder.AddAttribute(59, "b-in2dkq1r4i");
                __builder.OpenElement(60, "button");
                __builder.AddAttribute(61, "type", "button");
                __builder.AddAttribute(62, "class", "btn btn-outline-danger");
                // Reject does not act at once: HandleRejectRequest stores the row's request and
                // opens the dialog. A foreach variable is new on each pass, so every lambda holds
                // its own row's request.
                __builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleRejectRequest(request)));
                __builder.AddAttribute(64, "b-in2dkq1r4i");
                __builder.AddContent(65, (string)((IStringLocalizer)Loc)["Reject"]);
                __builder.CloseElement();
                __builder.AddMarkupContent(66, "\r\n                ");
                __builder.OpenElement(67, "button");
                __builder.AddAttribute(68, "type", "button");
                __builder.AddAttribute(69, "class", "btn btn-secondary");
                // Approve goes straight to ApproveRequest, which asks for confirmation before
                // calling the service and reloading.
                __builder.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await ApproveRequest(request)));
                __builder.AddAttribute(71, "b-in2dkq1r4i");
                __builder.AddContent(72, (string)((IStringLocalizer)Loc)["Approve"]);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(73, "\r\n        <br b-in2dkq1r4i>");
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(74, "\r\n\r\n\r\n");
            // The dialog is rendered only in this branch, so RejectRequestDialog stays null while
            // the loader or empty message shows; only the Reject buttons in this branch open it.
            // When the dialog invokes OnReject, OnRejectRejectionReason reads the reason back from
            // it.
            __builder.OpenComponent<RejectRequestDialog>(75);
            __builder.AddAttribute(76, "OnReject", EventCallback.Factory.Create(this, async () => await OnRejectRejectionReason()));
            // The renderer assigns the component instance here after it is created, which is how
            // the code-behind reaches the dialog's ShowAsync and RejectReason.
            __builder.AddComponentReferenceCapture(77, (__value) => {
                this.RejectRequestDialog = (WELSAVEL.R2S.Application.Client.Shared.RejectRequestDialog?)__value;
            }
            );
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
    }
}
