/*
 * Backs a user administration edit page: it builds a blank user, loads an existing one, saves it,
 * deletes it and regenerates its service API key through the user, role and project group admin
 * service proxies. InitializeItem and LoadItem both run PrepareForCrud, which fills the role and
 * project group lookups before the form uses them. Loaded and saved users are handed to
 * ReceiveItem, and any API key the service returns goes to ShowApiKey.
 */
namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users
{
    using Core.Client.Pages;
    using Core.Client.Utility;
    using Core.DataTransfer.DataTransferObjects;
    using Core.DataTransfer.Ids;
    using Core.WebServiceContracts.Services;
    using DataTransfer.DataTransferObjects;
    using Localisation;
    using Microsoft.AspNetCore.Components.Forms;
    using Telerik.Blazor;
    using Constants = Core.DataTransfer.Constants;

    public partial class UserEditPageViewModel : SingleEntityPageViewModelBase
    {
        protected async Task InitializeItem()
        {
            await this.PrepareForCrud();
            // Defaults for a new user: an SSO user when OAuth authentication is enabled, otherwise
            // a forms user, with empty role and project group lists and active status.
            this.Item = new()
            {
                UserType = this.authenticationOptionsSettings.IsOAuthAuthenticationEnabled
                    ? Constants.UserType.SsoUser
                    : Constants.UserType.FormsUser,
                RoleIds = new List<RoleId>(),
                ProjectGroupIds = new List<ProjectGroupId>(),
                UserStatus = Constants.UserStatus.Active
            };

            // The flag and its initial value are set together, so a new item starts with both
            // true.
            this.FormsUserLogInWithEmailAddress = true;
            this.initialFormsUserLogInWithEmailAddress = true;
        }
        protected async Task DeleteItem()
        {
            if (this.Item?.UserId is not null)
            {
                await this.userAdminServiceProxy.CallAsync(service => service.DeleteUser(this.Item.UserId.Value));

                // With forceLoad and replace both false, this is an in-app navigation that adds a
                // history entry.
                this.NavigationManager.NavigateTo("admin/users", false, false);
            }
        }
        protected async Task LoadItem()
        {
            // A new item has no id, so there is nothing to fetch.
            if (this.IsNew == false)
            {
                UserId user = (UserId)this.EditableEntityId!.Value;
                Task<UserDto> getTask = this.userAdminServiceProxy.CallAsync(service => service.GetUser(user));

                // The lookups and the user are fetched concurrently, so reading getTask.Result
                // below does not block.
                await Task.WhenAll(this.PrepareForCrud(), getTask);

                this.ReceiveItem(getTask.Result);
            }
        }
        protected async Task PrepareForCrud()
        {
            Task<IList<RoleDto>> rolesTask = this.roleAdminServiceProxy.CallAsync(service => service.GetAllRoles());

            Task<IList<ProjectGroupLookupDto>> projectsTask = this.projectGroupAdminServiceProxy
                .CallAsync(service => service.GetAllProjectGroupLookups());

            await Task.WhenAll(rolesTask, projectsTask).WithAggregatedExceptions();

            // Both results are read only after both tasks have completed.
            this.rolesLookup = rolesTask.Result;
            this.projectGroupLookup = projectsTask.Result;
        }
        private async Task DoGenerateServiceApiKey()
        {
            if (this.CanGenerateServiceApiKey)
            {
                // A failed regeneration shows an error box instead of propagating, and a key is
                // shown only on success.
                try
                {
                    ServiceApiKeyDto dto = await this.userAdminServiceProxy
                        .CallAsync(service => service.RegenerateServiceAccountKey(this.Item!.UserId!.Value));

                    this.ShowApiKey(dto.Key);
                }
                catch (Exception)
                {
                    await this.PromptDialogService.ShowErrorMessageBoxAsync(
                        ApplicationClientStrings.Error,
                        ApplicationClientStrings.UnableToGenerateServiceApiKey);
                }
            }
        }
        protected async Task ProcessSubmit(EditContext editContext)
        {
            // A forms user who logs in by email gets the email address copied into the user name
            // before saving.
            if (this.Item!.UserType == Constants.UserType.FormsUser && this.FormsUserLogInWithEmailAddress)
            {
                this.Item.UserName = this.Item.EmailAddress!;
            }

            var saveDto = new UserSaveWrapperDto
            {
                User = this.Item,
            };

            UserSaveResponseDto response = await this.userAdminServiceProxy
                .CallAsync(service => service.SaveUser(saveDto));

            if (response.ServiceApiKey is not null)
            {
                this.ShowApiKey(response.ServiceApiKey.Key!);

                // The key is shown once and then cleared from the response before the user is
                // received.
                response.ServiceApiKey = null;
            }

            this.ReceiveItem(response.User);
        }
    }
}
