/*
 * Minimal project reference that holds only its id and title.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class BasicProjectDto
{
    public Guid ProjectId { get; set; }
    public string? Title { get; set; }
}
