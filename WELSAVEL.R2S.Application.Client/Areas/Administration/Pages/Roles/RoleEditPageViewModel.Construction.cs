/*
 * Sets up the role edit view model and routes the base edit page's create, load, save and delete
 * hooks to its own methods. Item here is a plain property, so setting it neither refreshes the
 * title nor raises an event.
 */
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Roles
{
    public partial class RoleEditPageViewModel
    {
        private readonly ServiceCaller<IRoleAdminService> roleAdminServiceProxy;

        public RoleEditPageViewModel(
            ServiceCaller<IRoleAdminService> roleAdminServiceProxy,
            NavigationManager navigationManager,
            BusyOverlayService busyOverlayService,
            PromptDialogService promptDialogService)
            : base(navigationManager, busyOverlayService, promptDialogService)
        {
            this.roleAdminServiceProxy = roleAdminServiceProxy;
        }

        /// <summary>
        /// Gets or sets the role shown on the page.
        /// </summary>
        public RoleDto? Item { get; set; }

        /// <summary>
        /// Any saved role can be deleted; a new one cannot.
        /// </summary>
        public override bool CanDelete => !IsNew;

        protected override string EntityTypeDescription => ApplicationClientStrings.Role;

        protected override string? EntityDisplayName => Item?.Name;

        /// <summary>
        /// Needs a saved role with an id; a null Item or a null RoleId throws here.
        /// </summary>
        protected override string GeneratePageUrl() => ApplicationRoutes.GetRoleRoute(Item!.RoleId!.Value);

        public override Task CreateNewEntityAsync() => LoadNewRecordAsync();

        public override Task LoadEntityAsync() => LoadDataAsync();

        public override async Task SaveAsync()
        {
            await SaveItemAsync();
            // Takes the id from the saved role for the base's EditableEntityId, or null if the
            // role has none.
            EditableEntityId = Item?.RoleId?.Value;
        }

        public override Task DeleteAsync() => DeleteItemAsync();

        protected override string GetPageTitle() => IsNew ? ApplicationClientStrings.NewRole : Item?.Name ?? ApplicationClientStrings.Role;
    }
}
