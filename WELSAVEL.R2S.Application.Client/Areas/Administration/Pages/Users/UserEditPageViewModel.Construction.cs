namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Users
{
    using Core.Client.Contexts;
    using Core.Client.Dialogs;
    using Core.Client.Properties;
    using Core.Client.Services;
    using Core.DataTransfer.Constants;
    using Core.DataTransfer.DataTransferObjects;
    using DataTransfer.DataTransferObjects;
    using Localisation;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using WebServiceContracts.Services;

    public partial class UserEditPageViewModel
    {
        private readonly ServiceCaller<IUserAdminService> userAdminServiceProxy;
        private readonly ServiceCaller<IRoleAdminService> roleAdminServiceProxy;
        private readonly ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy;
        private readonly AuthenticationOptionsSettings authenticationOptionsSettings;

        private IList<RoleDto> rolesLookup = new List<RoleDto>();
        private IList<ProjectGroupLookupDto> projectGroupLookup = new List<ProjectGroupLookupDto>();
        /// <summary>
        /// Set alongside FormsUserLogInWithEmailAddress whenever the item is initialized or
        /// received, so it holds that flag's value as last loaded or saved.
        /// </summary>
        private bool initialFormsUserLogInWithEmailAddress;
        /// <summary>
        /// Status as last received from the server. HasChanges compares the current status against
        /// it.
        /// </summary>
        private UserStatus savedUserStatus;

        public UserEditPageViewModel(
            ServiceCaller<IUserAdminService> userAdminServiceProxy,
            ServiceCaller<IRoleAdminService> roleAdminServiceProxy,
            ServiceCaller<IProjectGroupAdminService> projectGroupAdminServiceProxy,
            AuthenticationOptionsSettings authenticationOptionsSettings,
            NavigationManager navigationManager,
            BusyOverlayService busyOverlayService,
            PromptDialogService promptDialogService)
            : base(navigationManager, busyOverlayService, promptDialogService)
        {
            this.userAdminServiceProxy = userAdminServiceProxy;
            this.roleAdminServiceProxy = roleAdminServiceProxy;
            this.projectGroupAdminServiceProxy = projectGroupAdminServiceProxy;
            this.authenticationOptionsSettings = authenticationOptionsSettings;
        }

        /// <summary>
        /// Gets the user shown on the page.
        /// </summary>
        public UserDto? Item { get; private set; }

        /// <summary>
        /// Gets the roles the user can be given.
        /// </summary>
        public IList<RoleDto> Roles => this.rolesLookup;

        /// <summary>
        /// Gets the project groups the user can be a member of.
        /// </summary>
        public IList<ProjectGroupLookupDto> ProjectGroups => this.projectGroupLookup;

        /// <summary>
        /// Gets or sets whether a user who logs in with a password uses the e-mail address as login name.
        /// </summary>
        public bool FormsUserLogInWithEmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the dialog that shows a newly generated service API key.
        /// </summary>
        public ServiceApiKeyDialog? ServiceApiKeyDialog { get; set; }

        /// <summary>
        /// Reads true while no item is loaded, because a null status is not Disabled. The setter
        /// needs a loaded item, and enabling always sets Active, whatever the status was before it
        /// was disabled.
        /// </summary>
        public bool IsEnabled
        {
            get => this.Item?.UserStatus != UserStatus.Disabled;
            set => this.Item!.UserStatus = value ? UserStatus.Active : UserStatus.Disabled;
        }

        /// <summary>
        /// Gets whether the user has been enabled or disabled since last saved.
        /// </summary>
        public override bool HasChanges => this.Item is not null && this.Item.UserStatus != this.savedUserStatus;

        /// <summary>
        /// A user that is still new has no id to regenerate a key for, so only saved service
        /// accounts qualify.
        /// </summary>
        public bool CanGenerateServiceApiKey => !this.IsNew && this.Item?.UserType == UserType.Service;

        public override bool CanDelete => !this.IsNew;

        protected override string EntityTypeDescription => ApplicationClientStrings.User;

        /// <summary>
        /// Only a null full name falls back to the user name. An empty full name is kept.
        /// </summary>
        protected override string? EntityDisplayName => this.Item?.FullName ?? this.Item?.UserName;

        /// <summary>
        /// Gives the service account a new key, which replaces its old one.
        /// </summary>
        public Task GenerateServiceApiKeyAsync() => this.DoGenerateServiceApiKey();

        /// <summary>
        /// Valid only once the item has a user id, that is, after a load or a save.
        /// </summary>
        protected override string GeneratePageUrl() => AdministrationUrl.ViewUser(this.Item!.UserId);

        public override Task CreateNewEntityAsync() => this.InitializeItem();

        public override Task LoadEntityAsync() => this.LoadItem();

        public override async Task SaveAsync()
        {
            // ProcessSubmit replaces Item with the server's copy, so the id is read afterwards.
            // This lets a new user take the id the server returned.
            await this.ProcessSubmit(new EditContext(this.Item!));
            this.EditableEntityId = this.Item?.UserId?.Value;
        }

        public override Task DeleteAsync() => this.DeleteItem();

        protected override string GetPageTitle() => this.IsNew ? ApplicationClientStrings.NewUser : this.EntityDisplayName ?? ApplicationClientStrings.User;

        private void ReceiveItem(UserDto item)
        {
            this.Item = item;
            // Snapshot taken so HasChanges is false right after a load or a save.
            this.savedUserStatus = item.UserStatus;
            this.FormsUserLogInWithEmailAddress = string.Equals(item.UserName, item.EmailAddress, StringComparison.OrdinalIgnoreCase);
            this.initialFormsUserLogInWithEmailAddress = this.FormsUserLogInWithEmailAddress;
        }

        private void ShowApiKey(string key)
        {
            // The dialog task is not awaited. If no dialog has been attached, nothing is shown.
            this.ServiceApiKeyDialog?.ShowAsync(key);
        }
    }
}
