using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Model.Client;

// Permission checks of the Core.Client security context that only the model client's components make.
public static class SecurityContextExtensions
{
    extension(SecurityContext securityContext)
    {
        /// <summary>
        /// Labels and other transient assets of a project can be deleted by those who manage its assets.
        /// </summary>
        public bool CanDeleteTransientAssets(Project project) => project is not null && securityContext.HasPermission(Permission.ManageAssets);
    }

    extension(Project project)
    {
        /// <summary>
        /// The permissions of the signed-in user, who works in the project.
        /// </summary>
        public SecurityContext Permissions => project.Context.Permissions;
    }
}
