/*
 * Razor code-behind for the user edit page, reached by user id or at the new-user route, for users
 * with the ManageUsers permission. On start it passes the route id to ViewModel, loads or creates
 * the user, then builds breadcrumbs. Each time parameters are set, it waits for the service API
 * key dialog reference and gives it to ViewModel. A failed delete can turn into an offer to
 * disable the user, which goes through the same save path as a normal save.
 */
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Application.Client.Layouts;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Pages;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users
{
    [RequireAuthentication(Permission = Permission.ManageUsers)]
    [Route("admin/users/{EditableEntityId:int}")]
    [Route("admin/users/new")]
    [Layout(typeof(AdministrationLayout))]
    public partial class UserEditPage : ComponentBase
    {
        [Parameter]
        public int? EditableEntityId
        {
            get;
            set;
        }

        [Inject]
        public ErrorService ErrorService
        {
            get;
            set;
        }

        [Inject]
        public PromptDialogService PromptDialogService
        {
            get;
            set;
        }

        [Inject]
        public SecurityContext SecurityContext
        {
            get;
            set;
        }

        public int ActiveTabIndex
        {
            get;
            set;
        }

        public ServiceApiKeyDialog ServiceApiKeyDialog
        {
            get;
            set;
        }

        public Notification NotificationReference
        {
            get;
            set;
        }

        private IList<BreadcrumbItem> BreadcrumbItems
        {
            get;
            set;
        }

        [Inject]
        private IStringLocalizer<ApplicationClientStrings> Loc
        {
            get;
            set;
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Copied before LoadOrCreateEntityAsync runs; on the admin/users/new route no id is
            // bound, so it stays null.
            ViewModel.EditableEntityId = EditableEntityId;

            await LoadOrCreateEntityAsync();
            BreadcrumbItems = AdminBreadcrumbHelper.GetRootAdminBreadcrumbs();
            BreadcrumbItems.Add(new BreadcrumbItem { Text = ApplicationClientStrings.Users, Url = "admin/users" });
            // A user without a full name, such as a new one, shows the localised NewUser text
            // instead of a blank crumb.
            BreadcrumbItems.Add(new BreadcrumbItem { Text = string.IsNullOrWhiteSpace(this.ViewModel.Item.FullName) ? Loc["NewUser"] : this.ViewModel.Item.FullName });
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Allow extra time for the service API key dialog to bind
            int remainingAttempts = 20;
            // The check, delay and decrement order allows 21 waits of 200 ms, about 4.2 seconds:
            // the counter goes 19, 18, …, 0, then -1 on the 21st wait, which returns. If the
            // dialog is still null then, ViewModel never gets it.
            while( ServiceApiKeyDialog == null )
            {
                await Task.Delay( 200 );
                if( --remainingAttempts < 0 )
                    return;
            }

            ViewModel.ServiceApiKeyDialog = ServiceApiKeyDialog;
        }

        protected async Task TryDeleteAsync()
        {
            // Delete errors show no default dialog; they are handed to TryDisableUser instead.
            await ErrorService.WithErrorHandlingNoDialogAsync( ViewModel.TryDeleteAsync, async ex => await TryDisableUser( ex ) );
        }
        protected async Task TryDisableUser(Exception ex)
        {
            // An unchanged user who is already disabled has nothing left to offer, so only the
            // error is shown.
            if( ViewModel.IsEnabled == false && ViewModel.HasChanges == false )
            {
                await PromptDialogService.ShowErrorMessageBoxAsync( ApplicationClientStrings.Error, ex?.Message );
            }
            else
            {
                // If we haven't already, we can disable the user.
                var response = await PromptDialogService.ShowQuestionMessageBoxAsync( ApplicationClientStrings.Error, ex?.Message + " " + ApplicationClientStrings.WouldYouLikeToDisableTheUser );
                if( response )
                {
                    // Disabling works by clearing the flag and saving it through TrySaveAsync, and
                    // StateHasChanged then redraws the page.
                    ViewModel.IsEnabled = false;
                    await TrySaveAsync();
                    StateHasChanged();
                }
            }
        }

        public async Task TrySaveAsync()
        {
            await ErrorService.WithErrorHandlingAsync( async () =>
            {
                await ViewModel.TrySaveAsync();
                NotificationReference.ShowSaveSuccessNotification();
                // Saving the signed-in user's own record also updates the cached display name, so
                // the rest of the app shows the new name.
                if( SecurityContext.UserId == ViewModel.Item.UserId )
                    SecurityContext.SetUserDisplayName( ViewModel.Item.FullName );
            }, ex => PromptDialogService.ShowErrorMessageBoxAsync( ApplicationClientStrings.Error, ex.Message ));
        }
    }
}
