namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;

/// <summary>
/// The kinds of interactive item, keyed by the type name their pointer identifiers carry.
/// </summary>
public static class InteractiveItems
{
    /// <summary>
    /// The key is the class name from nameof, so renaming AssetHotspot2DDrawable changes the string
    /// pointer identifiers are matched against.
    /// </summary>
    public static readonly KeyValuePair<string, Type> AssetHotspot2DDrawable = new(nameof(Drawables.AssetHotspot2DDrawable), typeof(AssetHotspot2DDrawable));
}

/// <summary>
/// What clicking an interactive item may do, carried as the sub-type of its pointer identifier.
/// </summary>
public static class InteractivityResponseActions
{
    public const int SelectOnly = 1;

    public const int SelectAndRemove = 2;
}

/// <summary>
/// Whether an item can be dragged, carried as the sub-type of its pointer identifier.
/// </summary>
public enum CanDragPointerActions
{
    CanDrag = 1,
}
