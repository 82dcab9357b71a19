/*
 * Holds a project group request for the administration pages; every property is get-only, so its
 * values are fixed once the object is built.
 */
using System;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.ProjectGroupRequests;

public partial class ProjectGroupRequestModel
{
    private readonly ProjectGroupRequestGridRowDto dto;

    public ProjectGroupRequestId ProjectGroupRequestId { get; }
    public string Name { get; }
    public string EmailAddress { get; }
    public ProjectGroupId ProjectGroupId { get; }
    public string Justification { get; }
    public DateTime CreatedUtc { get; }
    public bool IsNewUser { get; }
    public string PreviouslyRejectedReason { get; }

    /// <summary>
    /// Puts the group id in parentheses after Name, using ProjectGroupId's own string form.
    /// </summary>
    public string DisplayName => $"{Name} ({ProjectGroupId})";
}
