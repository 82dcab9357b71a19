/*
 * Partial Blazor component that holds the state for a version status banner. The framework injects
 * a version status service, an update handler and a localiser into it before rendering.
 */
namespace WELSAVEL.R2S.Core.Client.Components;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Core.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Services;

public partial class ClientVersionStatusBanner : ComponentBase
{
    /// <summary>
    /// The visibility flag, the message and the CSS status class below together make up what the
    /// banner displays.
    /// </summary>
    private bool isShown;
    private string message;
    private string statusClass;

    /// <summary>
    /// Client Version Status Service
    /// </summary>
    [Inject]
    public ClientVersionStatusService ClientVersionStatusService { get; set; }

    /// <summary>
    /// Client Update Handler
    /// </summary>
    [Inject]
    public ClientUpdateHandler ClientUpdateHandler { get; set; }

    /// <summary>
    /// Localisation
    /// </summary>
    [Inject]
    private IStringLocalizer<CoreClientStrings> Loc { get; set; }
}
