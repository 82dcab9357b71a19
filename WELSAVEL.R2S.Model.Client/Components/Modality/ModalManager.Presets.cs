namespace WELSAVEL.R2S.Model.Client.Components.Modality;

public partial class ModalManager
{
    /// <summary>
    /// The options of the modal mode in force, or the <see cref="StandardPreset"/> when none is.
    /// </summary>
    public object CurrentPreset => IsModalModeEnabled ? ModalModeOptions : StandardPreset.Instance;
}

/// <summary>
/// The viewer's behaviour when no modal mode is in force.
/// </summary>
public sealed class StandardPreset
{
    /// <summary>
    /// The single shared instance; the private constructor keeps any other from being made.
    /// </summary>
    public static StandardPreset Instance { get; } = new();

    private StandardPreset()
    {
    }
}
