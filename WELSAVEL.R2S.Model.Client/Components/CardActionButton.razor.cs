namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// A button in the actions row of a card.
/// </summary>
public partial class CardActionButton : ComponentBase
{
    [Parameter] public CardActionButtonLook Look { get; set; } = CardActionButtonLook.Solid;

    [Parameter] public string Text { get; set; }

    /// <summary>
    /// The theme colour: primary, info, ...
    /// </summary>
    [Parameter] public string Themecolor { get; set; }

    [Parameter] public EventCallback OnClick { get; set; }

    /// <summary>
    /// The class of an icon shown on the button: k-icon k-i-calendar, ...
    /// </summary>
    [Parameter] public string Iconclass { get; set; }

    [Parameter] public string Class { get; set; }

    /// <summary>
    /// Example: Look Outline, Themecolor primary and Class x give "k-button k-button-outline
    /// k-button-outline-primary x".
    /// </summary>
    private string CssClass => $"k-button k-button-{Look.ToString().ToLowerInvariant()} k-button-{Look.ToString().ToLowerInvariant()}-{Themecolor} {Class}";
}
