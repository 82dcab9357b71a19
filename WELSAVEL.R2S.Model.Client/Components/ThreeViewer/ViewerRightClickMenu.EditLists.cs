namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// The drop-down lists of the menu: one markup or one measurement list is open at a time.
/// </summary>
public partial class ViewerRightClickMenu
{
    /// <summary>
    /// Each toggle or show also closes the other list, so at most one of the two lists is ever
    /// open.
    /// </summary>
    private void ToggleMarkupEditList()
    {
        shouldShowMarkupEditList = !shouldShowMarkupEditList;
        shouldShowMeasurementEditList = false;
    }

    /// <summary>
    /// Unlike the toggle, this leaves an already open markup list open.
    /// </summary>
    private void ShowMarkupEditList()
    {
        shouldShowMarkupEditList = true;
        shouldShowMeasurementEditList = false;
    }

    private void ToggleMeasurementEditList()
    {
        shouldShowMeasurementEditList = !shouldShowMeasurementEditList;
        shouldShowMarkupEditList = false;
    }

    private void ShowMeasurementEditList()
    {
        shouldShowMeasurementEditList = true;
        shouldShowMarkupEditList = false;
    }
}
