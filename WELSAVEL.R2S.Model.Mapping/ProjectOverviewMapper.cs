/*
 * Turns a list of project overview DTOs into ProjectInfo items, copying nine fields each and
 * keeping the input order. The result is a new list; an empty input gives an empty list and a null
 * input throws.
 */
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class ProjectOverviewMapper
{
    public IList<ProjectInfo> ToModelItems(IList<ProjectOverviewDto> dtos)
    {
        return dtos
            .Select(dto => new ProjectInfo
            {
                ProjectId = dto.ProjectId,
                ResourceId = dto.ResourceId,
                Title = dto.Title,
                IsLegacyProject = dto.IsLegacyProject,
                ProjectGroup = dto.ProjectGroup,
                DateModified = dto.DateModified,
                ModifiedByUser = dto.ModifiedByUser,
                DefaultAssetId = dto.DefaultAssetId,
                UrlSlug = dto.UrlSlug,
            })
            .ToList();
    }
}
