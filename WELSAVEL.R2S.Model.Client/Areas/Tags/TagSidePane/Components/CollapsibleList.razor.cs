using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class CollapsibleList : ComponentBase
{
    #region Private Variables

    /// <summary>
    /// Nullable so that a value never recorded can be told apart from a recorded false.
    /// </summary>
    private bool? previousWillInitaliseOpen;

    /// <summary>
    /// These start null despite default!, so they must be assigned before markup renders them.
    /// </summary>
    private RenderFragment SetHeaderContent = default!;
    private RenderFragment SetBodyContent   = default!;
    private string MouseOverStyle           = default!;

    #endregion

    #region Parameters

    /// <summary>
    /// HeaderContent of the component.
    /// </summary>
    [Parameter, EditorRequired]
    public RenderFragment HeaderContent { get; set; } = default!;

    /// <summary>
    /// BodyContent of the component.
    /// </summary>
    [Parameter, EditorRequired]
    public RenderFragment BodyContent { get; set; } = default!;

    /// <summary>
    /// Specifies component ID.
    /// </summary>
    [Parameter, EditorRequired]
    public string ComponentId { get; set; } = default!;

    /// <summary>
    /// WillInitialiseOpen flag of a collapsible list
    /// </summary>
    [Parameter]
    public bool WillInitialiseOpen { get; set; }

    #endregion

    #region Protected Variables

    /// <summary>
    /// Used to speficy closed state of the collapsible class
    /// </summary>
    private string buttonClass = default!;

    /// <summary>
    /// Used to speficy closed state of the collapsible body
    /// </summary>
    private string bodyClass = default!;

    /// <summary>
    /// WillInitialiseOpen flag was set to false to initiate closed
    /// </summary>
    private bool WillInitialiseClosed;

    private IStringLocalizer<ModelClientStrings> localizer = default!;

    /// <summary>
    /// Blazor sets injected properties after construction, before parameters are applied and
    /// OnInitialized runs, so Loc is null inside the constructor.
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

    #endregion
}
