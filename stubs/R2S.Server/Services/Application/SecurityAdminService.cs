// Stand-in for the R2S backend: the server's security settings, the e-mail domains users may be invited from and the
// role of people whose request for an account is approved.
using System.Text.RegularExpressions;
using Codify.Common.WebServices;
using Microsoft.AspNetCore.Authorization;
using R2S.Server.Hosting;
using R2S.Server.Store;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Services.Application;

public class SecurityAdminService(InMemoryStore store, ApplicationStore applicationStore, UserSession session) : ISecurityAdminService
{
    private static readonly SecurityId SettingsId = new(1);
    private static readonly Regex DomainPattern = new(@"^(?=.{1,253}$)([a-z0-9]([a-z0-9-]{0,61}[a-z0-9])?\.)+[a-z]{2,63}$", RegexOptions.IgnoreCase);

    /// <summary>
    /// Gets the settings, for their managers and for those who invite users (the invite dialog shows the allowed domains).
    /// </summary>
    public Task<IList<SecurityDto>> GetAllSecurities()
    {
        lock (store)
        {
            AdministrationAccess.RequireAnyPermission(store, session.User, [Permission.ManageServerSecuritySettings, .. UserInviteCommandService.InvitePermissions]);
            IList<SecurityDto> securities = [ToDto()];
            return Task.FromResult(securities);
        }
    }

    public Task<SecurityDto> SaveAllowedDomains(SecurityDto security)
    {
        List<string> domains = SplitDomains(security?.AllowedDomains);
        string invalid = domains.FirstOrDefault(domain => !DomainPattern.IsMatch(domain));
        if (invalid != null)
            throw new FaultException($"'{invalid}' is not a valid domain.");

        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageServerSecuritySettings);
            applicationStore.AllowedDomains = domains.Count == 0 ? null : string.Join(";", domains);
            return Task.FromResult(ToDto());
        }
    }

    public Task<SecurityDto> SaveDefaultRole(SecurityDto security)
    {
        lock (store)
        {
            AdministrationAccess.RequirePermission(store, session.User, Permission.ManageServerSecuritySettings);
            RoleId? roleId = security?.DefaultRoleId;
            if (roleId != null && !store.Roles.Any(role => role.RoleId == roleId && role.IsEnabled))
                throw new FaultException("The default role must be an enabled role.");

            applicationStore.DefaultRoleId = roleId;
            return Task.FromResult(ToDto());
        }
    }

    [AllowAnonymous]
    public Task<bool> HasDefaultRole()
    {
        lock (store)
        {
            return Task.FromResult(applicationStore.DefaultRoleId != null);
        }
    }

    /// <summary>
    /// Splits the domains, separated by ';', ',' or white space, into a list without duplicates.
    /// </summary>
    public static List<string> SplitDomains(string domains)
    {
        return (domains ?? string.Empty)
            .Split([';', ',', ' ', '\r', '\n', '\t'], StringSplitOptions.RemoveEmptyEntries)
            .Select(domain => domain.TrimStart('@').ToLowerInvariant())
            .Distinct()
            .ToList();
    }

    private SecurityDto ToDto()
    {
        return new SecurityDto { SecurityId = SettingsId, AllowedDomains = applicationStore.AllowedDomains, DefaultRoleId = applicationStore.DefaultRoleId };
    }
}
