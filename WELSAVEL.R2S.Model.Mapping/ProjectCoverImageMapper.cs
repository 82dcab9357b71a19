using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Mapping;

public class ProjectCoverImageMapper
{
    /// <summary>
    /// Maps a cover image; null when the project has none.
    /// </summary>
    public ProjectCoverImage ToModelItem(ProjectCoverImageDto dto)
    {
        if (dto == null)
        {
            return null;
        }

        return new ProjectCoverImage
        {
            ProjectId = dto.ProjectId,
            UrlSlug = dto.UrlSlug,
            Data = dto.Data,
            FileExtension = dto.FileExtension,
        };
    }
}
