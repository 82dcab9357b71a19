/*
 * Loads, saves and deletes one role for the role edit page through the role admin service proxy,
 * keeping the current role in Item. A new record starts as an enabled role with no permissions,
 * while an existing one is fetched by the page's entity id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Roles
{
    public partial class RoleEditPageViewModel : SingleEntityPageViewModelBase
    {
        protected async Task LoadNewRecordAsync()
        {
            this.Item = new RoleDto
            {
                IsEnabled = true,

                Permissions = new HashSet<WELSAVEL.R2S.Core.DataTransfer.Security.Permission>(),
            };

            // Nothing is awaited here; the completed task only keeps the method asynchronous.
            await Task.CompletedTask
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        protected async Task LoadDataAsync()
        {
            if (!this.IsNew)
            {
                // Throws if the entity id is null, so this relies on an existing record always
                // having an id.
                RoleId role = (RoleId)(this.EditableEntityId!.Value);

                this.Item =
                    await this.roleAdminServiceProxy.CallAsync(
                        service => service.GetRole(role))
                            .ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        protected async Task SaveItemAsync()
        {
            if (this.IsNew)
            {
                this.Item =
                    await this.roleAdminServiceProxy.CallAsync(
                        service => service.CreateRole(this.Item!))
                            .ConfigureAwait(continueOnCapturedContext: false);
            }

            // This runs for both new and existing roles, so a new role is created and then the
            // returned role is saved.
            this.Item =
                   await this.roleAdminServiceProxy.CallAsync(
                       service => service.SaveRole(this.Item!))
                           .ConfigureAwait(continueOnCapturedContext: false);
        }

        protected async Task DeleteItemAsync()
        {
            var roleId = this.Item?.RoleId;
            // Without a role id nothing is deleted and the page stays put; after a delete, the
            // user goes to admin/roles.
            if (roleId != null)
            {
                await this.roleAdminServiceProxy.CallAsync(
                    service => service.DeleteRole(this.Item.RoleId!.Value))
                        .ConfigureAwait(continueOnCapturedContext: false);

                this.NavigationManager.NavigateTo(uri: "admin/roles");
            }
        }
    }
}
