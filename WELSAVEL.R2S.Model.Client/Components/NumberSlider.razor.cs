using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// A component for a slider between two number ends.
/// </summary>
public partial class NumberSlider : ComponentBase
{
    /// <summary>
    /// Text box input of the start value of the slider.
    /// </summary>
    private double minInput;

    /// <summary>
    /// Text box input of the end value of the slider.
    /// </summary>
    private double maxInput;

    /// <summary>
    /// Current display value of the slider handle.
    /// </summary>
    private double sliderValue;

    /// <summary>
    /// Current upper value of the slider.
    /// </summary>
    private double currentMax;

    /// <summary>
    /// The current value of the slider.
    /// </summary>
    [Parameter, EditorRequired]
    public double Value { get; set; }

    /// <summary>
    /// The slider lowest value.
    /// </summary>
    [Parameter, EditorRequired]
    public double Min { get; set; }

    /// <summary>
    /// The slider highest value.
    /// </summary>
    [Parameter, EditorRequired]
    public double Max { get; set; }

    /// <summary>
    /// The lowest selectable value.
    /// </summary>
    [Parameter, EditorRequired]
    public double MinInput { get; set; }

    /// <summary>
    /// The highest selectable value.
    /// </summary>
    [Parameter, EditorRequired]
    public double MaxInput { get; set; }

    /// <summary>
    /// Number of decimals the value is rounded to.
    /// </summary>
    [Parameter, EditorRequired]
    public int Decimals { get; set; }

    /// <summary>
    /// The slider step size.
    /// </summary>
    [Parameter, EditorRequired]

    public double Step { get; set; }

    /// <summary>
    /// Binding for the Value property.
    /// </summary>
    [Parameter]
    public EventCallback<double> ValueChanged { get; set; }

    /// <summary>
    /// Localisation provider.
    /// </summary>
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;
}
