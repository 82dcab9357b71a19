/*
 * Defines a Blazor component that saves the default role setting, and the view model behind it.
 * The component's save handler first checks CanSaveDefaultRole. Inside
 * ErrorService.WithErrorHandlingAsync it then asks the view model to save and shows an information
 * box built from the view model's title and message. The view model fetches membership roles
 * through the role admin service caller and saves Item through the security admin service caller.
 * It hands the returned SecurityDto back to the parent SecurityOverviewPageViewModel through
 * ReceiveItem.
 */
using Codify.Common.Validation;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Forms;
using WELSAVEL.R2S.Application.DataTransfer;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Security
{
    public partial class DefaultRole : ComponentBase
    {
        #region Injected Services

        [Inject]
        private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }

        [Inject]
        public ErrorService ErrorService { get; set; }

        [Inject]
        protected PromptDialogService PromptDialogService { get; set; }

        #endregion

        #region Data

        /// <summary>
        /// Required parameter supplied by the parent markup; the save handler dereferences it with
        /// no null check, so the component cannot save without it.
        /// </summary>
        [EditorRequired]
        [Parameter]
        public DefaultRoleViewModel ViewModel { get; set; }

        #endregion

        #region Event Handlers

        private async Task SaveChangesAsync()
        {
            // Guard before any service call; because CanSaveDefaultRole is defined as true, this
            // check lets every save through.
            if (!ViewModel.CanSaveDefaultRole)
                return;

            // If SaveDefaultRoleAsync throws, the message box line is never reached and the
            // exception passes through WithErrorHandlingAsync, so the message only follows a
            // completed save.
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                //Save        
                await ViewModel.SaveDefaultRoleAsync();
                //Show Result
                PromptDialogService.ShowInformationMessageBoxAsync(ViewModel.DefaultRoleMessageBoxTitle, ViewModel.DefaultRoleMessage);
            });

        }


        #endregion
    }

    public partial class DefaultRoleViewModel 
    {
        #region Data Members


        private readonly ServiceCaller<ISecurityAdminService> securityAdminServiceProxy;
        private readonly ServiceCaller<IRoleAdminService> roleAdminServiceProxy;

        private SecurityOverviewPageViewModel parent;

        private bool isDefaultRoleEnabled;
        private RoleId? existingDefaultRoleId;

        #endregion        

        #region Messages

        public string DefaultRoleMessageBoxTitle { get;  }

        public string DefaultRoleMessage { get; }

        public string ItemSecurityGroupString { get;  }

        #endregion

        #region Properties


        public bool IsDefaultRoleEnabled { get ; set ; }
        
        public IList<RoleDto> AvailableRoles { get; private set; }

        [MustBeValid]
        public SecurityDto Item { get; set; }

        public int? DefaultRoleIntId { get; set; }

        public EditForm EditForm { get; set; }

        public bool CanSaveDefaultRole => true;

        #endregion
        public async Task LoadData()
        {
            // Replaces AvailableRoles with the list GetAllMembershipRoles returns through the role
            // admin service caller.
            this.AvailableRoles = await this.roleAdminServiceProxy?.CallAsync(svc => svc.GetAllMembershipRoles())!;
        }
        /// <summary>
        /// Sends the current Item to SaveDefaultRole and passes the SecurityDto the service returns
        /// to the parent, so the parent receives the server's version rather than the local one.
        /// </summary>
        public async Task SaveDefaultRoleAsync()
        {
            //Get
            var item = await this.securityAdminServiceProxy
                .CallAsync(service => service.SaveDefaultRole(this.Item));

            this.parent.ReceiveItem(item);
        }

    }
}
