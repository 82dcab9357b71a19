/*
 * Wraps a role DTO as one list row, exposing its name, its enabled flag and an edit link made from
 * the edit route and the role id.
 */
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Roles;

public class RoleOverviewViewModel(RoleDto dto)
{
    public string Name => dto.Name;
    public string Url => $"{NavigationRoutes.RolesEdit}/{dto.Id}";
    public bool CanRequestMembership { get; }
    public bool IsEnabled => dto.IsEnabled;
}
