namespace WELSAVEL.R2S.Model.Client.Areas.Annotations.Components;

/// <summary>
/// The shapes a markup can be drawn with; the names are those of <c>ViewerMarkupEngine.CreateMode</c>.
/// </summary>
public enum CreateMode
{
    /// <summary>
    /// Rectangle is the default value 0.
    /// </summary>
    Rectangle,
    Pen,
}
