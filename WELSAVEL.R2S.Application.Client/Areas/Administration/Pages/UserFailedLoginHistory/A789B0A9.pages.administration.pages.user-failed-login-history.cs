/*
 * Wraps a failed-login DTO so a grid row can show when a login attempt happened and its logged
 * message, reading both values straight from the held DTO.
 */
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using Telerik.DataSource;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using Microsoft.Extensions.Localization;
using Loc = WELSAVEL.R2S.Application.Client.Localisation.ApplicationClientStrings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserFailedLoginHistory;


public partial class UserFailedLoginHistoryRowViewModel {

    /// <summary>
    /// Being readonly, this can only be assigned during construction, and both properties read from
    /// it on every access.
    /// </summary>
    private readonly UserFailedLoginHistoryDto dto;

    /// <summary>
    /// Passes null through unchanged when the DTO has no attempt time.
    /// </summary>
    public DateTime? LoginAttemptUtc => dto.LoginAttemptUtc;

    public string? LogMessage => dto.LogMessage;
}
