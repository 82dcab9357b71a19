namespace WELSAVEL.R2S.Core.Client.Components;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Core.Client.Localisation;

public partial class Loader : ComponentBase
{
    /// <summary>
    /// Message to show during the load operation.
    /// </summary>
    [Parameter]
    public string Message { get; set; }

    /// <summary>
    /// Specifies whether this component is to be inline within a text flow.
    /// </summary>
    [Parameter]
    public bool Inline { get; set; }

    /// <summary>
    /// Applies the specified overlay CSS Class.
    /// </summary>
    [Parameter]
    public string OverlayClass { get; set; }

    /// <summary>
    /// Localisation.
    /// </summary>
    [Inject]
    private IStringLocalizer<CoreClientStrings> Loc { get; set; }
}
