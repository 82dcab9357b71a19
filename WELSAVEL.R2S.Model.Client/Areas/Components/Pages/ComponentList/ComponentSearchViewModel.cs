/*
 * Supplies data and permission checks for the component search page. GetComponents asks the
 * component source for components, passing false, and wraps each one as an overview row. Assigning
 * Project also captures that project's permission checker, which CanEdit uses. So Project must be
 * set before CanEdit is read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Model.Client.Areas.Assets;
using WELSAVEL.R2S.Model.Components;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList
{
    public partial class ComponentSearchViewModel : SearchPageViewModelBase<ComponentOverviewViewModel>
    {
        private IComponentSource components;
        private Project project;
        private IPermissionChecker permissions;

        public IComponentSource Components
        {
            get { return components; }
            set { components = value; }
        }

        public async Task<IEnumerable<ComponentOverviewViewModel>> GetComponents()
        {
            var components = await Components.GetComponents(false);
            // Select is lazy, so the wrapping happens when the result is enumerated. Each
            // enumeration creates new row objects.
            return components.Select(a => new ComponentOverviewViewModel(a));
        }

        public bool CanEdit => permissions.HasPermission(Permission.ManageComponents);

        /// <summary>
        /// Write-only. It stores the Permissions value read at assignment time, and later reads use
        /// that captured value.
        /// </summary>
        public Project Project { set { project = value; permissions = project.Permissions; } }
    }
}
