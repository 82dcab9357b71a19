/*
 * Reduced row for a project group search result that keeps only the name and builds the admin
 * address from the group's numeric id.
 */
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroup;

public record ProjectGroupProjectEditViewModel(ProjectGroupSearchDto dto)
{
    private readonly ProjectGroupSearchDto dto = dto;

    public string Name { get; } = dto.Name;

    public string Url { get; } = $"/admin/project-groups/{dto.ProjectGroupId.Value}";
}
