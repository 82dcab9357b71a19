namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// The modifier keys the viewer watches.
/// </summary>
public enum Key
{
    /// <summary>
    /// Shift is the only key watched; KeyPressesUtils stores these values.
    /// </summary>
    Shift,
}
