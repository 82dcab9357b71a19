using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// A panel component intended leveraging Telerik Splitter components in the menu system UX.
/// </summary>
public partial class Panel : ComponentBase
{
    /// <summary>
    /// IsOpen also sets this field directly, which raises no event and does not redraw.
    /// </summary>
    private bool isOpen;

    /// <summary>
    /// Classes to apply to the HTML element for this component instance.
    /// </summary>
    [Parameter]
    public string? Class { get; set; }

    /// <summary>
    /// The desired height of the panel. If null, no strict pixel height is applied.
    /// </summary>
    [Parameter]
    public string? Height { get; set; }

    /// <summary>
    /// The desired width of the panel.
    /// </summary>
    [Parameter]
    public string? Width { get; set; }

    /// <summary>
    /// The desired title of the panel.
    /// </summary>
    [Parameter]
    public string? Title { get; set; }

    /// <summary>
    /// The desired tooltip of the panel's title.
    /// </summary>
    [Parameter]
    public string? TitleTooltip { get; set; }

    /// <summary>
    /// Returns true when the panel is open.
    /// </summary>
    public bool IsOpen { get => isOpen; set => isOpen = value; }

    /// <summary>
    /// The desired minWidth of the panel.
    /// </summary>
    [Parameter]
    public string? MinWidth { get; set; }

    /// <summary>
    /// The desired maxWidth of the panel.
    /// </summary>
    [Parameter]
    public string? MaxWidth { get; set; }

    /// <summary>
    /// The content that will be displayed in the body of the panel.
    /// </summary>
    [Parameter, EditorRequired]
    public RenderFragment BodyContent { get; set; } = default!;

    /// <summary>
    /// The optional content that will be displayed in place of the panel's title area. The Panel <see cref="Title"/> parameter will be ignored, and you'll likely want to override
    /// the <see cref="Style"/> parameter and reduce <see cref="Height"/> to ~62px to better fit a typical breadcrumb/title/content area.
    /// </summary>
    [Parameter]
    public RenderFragment BreadcrumbContent { get; set; } = default!;

    /// <summary>
    /// The optional buttons that will be displayed in the button pane.
    /// </summary>
    [Parameter]
    public RenderFragment ButtonContent { get; set; } = default!;

    /// <summary>
    /// The style of the panel.
    /// </summary>
    [Parameter]
    public string? Style { get; set; }

    /// <summary>
    /// Event emitted when the panel's visibility has been changed.
    /// </summary>
    public event EventHandler<bool>? PanelVisiblityChanged;

    /// <summary>
    /// An optional <see cref="Task"/>'s <see cref="bool"/> result returns true if the pane <see cref="Close"/> can be executed.
    /// </summary>
    [Parameter]
    public Func<Task<bool>> ComfirmCanClose { get; set; } = default!;

    /// <summary>
    /// If true, panel content will fill the full height even if there is no buttons for the panel
    /// </summary>
    [Parameter]
    public bool Floating { get; set; } = default!;

    /// <summary>
    /// An <see cref="Action"/> to perform before the panel completes closing. This should be defined by the
    /// root component to refresh any component tied to the current project if the panel is closed.
    /// </summary>
    [Parameter]
    public Action Refresh { get; set; } = default!;

    /// <summary>
    /// Localisation provider
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

    /// <summary>
    /// Closes an open panel once closing has been confirmed, then refreshes the root component.
    /// </summary>
    public async void Close()
    {
        // Closing a closed panel neither asks nor refreshes. Callers cannot await Close, so the
        // panel may still be open when it returns.
        if (!IsOpen)
        {
            return;
        }

        // When the confirmation returns false, the panel stays open.
        if (await TryCanClose())
        {
            CompleteClose();
        }

        // Refresh runs after every close attempt on an open panel, whether or not the close was
        // confirmed.
        Refresh?.Invoke();
    }

    /// <summary>
    /// Returns the result of <see cref="ComfirmCanClose"/>, or true when none is set.
    /// </summary>
    private async Task<bool> TryCanClose()
    {
        // Without a ComfirmCanClose callback, closing is always allowed.
        return await (ComfirmCanClose?.Invoke() ?? Task.FromResult(true));
    }
}
