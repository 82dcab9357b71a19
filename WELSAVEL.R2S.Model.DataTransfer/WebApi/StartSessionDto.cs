/*
 * Holds the project GUID and title used to start a session.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class StartSessionDto
    {
        public Guid ProjectId { get; set; }
        public string Title { get; set; }
    }
}
