/*
 * Marks a class, possibly more than once, with a required permission, a permission-required flag
 * and an owned-project-groups flag for authentication checks.
 */
using WELSAVEL.R2S.Core.DataTransfer.Security;
using System;

namespace WELSAVEL.R2S.Core.Client.Authentication
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireAuthenticationAttribute : Attribute
    {
        Permission _permission;
        bool _requiresPermission;

        public Permission Permission { get; set; }

        public bool RequiresPermission { get; }

        public bool RequiresOwnedProjectGroups { get; set; }
    }
}
