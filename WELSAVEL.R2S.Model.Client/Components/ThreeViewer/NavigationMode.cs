namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// How clicks in the viewer are used.
/// </summary>
public enum NavigationMode
{
    /// <summary>
    /// A click selects a point.
    /// </summary>
    Point,
}
