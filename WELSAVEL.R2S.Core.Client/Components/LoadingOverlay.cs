/*
 * Partial Blazor component for a loading overlay whose display state is a visibility flag and a
 * message. The framework injects a busy overlay service and a localiser into it before it renders.
 */
namespace WELSAVEL.R2S.Core.Client.Components;

using Codify.Common.Utility;
using WELSAVEL.R2S.Core.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

public partial class LoadingOverlay : ComponentBase
{
    private bool isShown;
    private string message;

    /// <summary>
    /// Busy Overlay Service
    /// </summary>
    [Inject]
    public BusyOverlayService BusyOverlayService { get; set; }

    /// <summary>
    /// Localisation
    /// </summary>
    [Inject]
    private IStringLocalizer<CoreClientStrings> Loc { get; set; }
}
