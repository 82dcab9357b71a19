namespace WELSAVEL.R2S.Model.Client.Components.Panels;

public partial class PanelManager
{
    public PanelManager()
    {
        // Starts empty; panels are added through Panels, which exposes this same list.
        panels = new List<IPanel>();
    }

    /// <summary>
    /// The side panels of the page; one of them is open at a time.
    /// </summary>
    public IList<IPanel> Panels => panels;
}
