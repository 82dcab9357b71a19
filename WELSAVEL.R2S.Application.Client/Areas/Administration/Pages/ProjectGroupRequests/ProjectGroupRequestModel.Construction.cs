using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroupRequests;

public partial class ProjectGroupRequestModel
{
    /// <summary>
    /// Creates the row of the requests grid from a request read from the server.
    /// </summary>
    public ProjectGroupRequestModel(ProjectGroupRequestGridRowDto dto)
    {
        // The values are copied once into get-only properties, so the row keeps showing the
        // request as it was read.
        this.dto = dto;
        ProjectGroupRequestId = dto.ProjectGroupRequestId;
        Name = dto.Name;
        EmailAddress = dto.EmailAddress;
        ProjectGroupId = dto.ProjectGroupId;
        Justification = dto.Justification;
        CreatedUtc = dto.CreatedUtc;
        IsNewUser = dto.IsNewUser;
        PreviouslyRejectedReason = dto.PreviouslyRejectedReason;
    }
}
