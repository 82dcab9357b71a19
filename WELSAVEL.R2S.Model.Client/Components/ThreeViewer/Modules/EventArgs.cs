/*
 * Two event payloads: one carries a Guid and the other a Component, each set by its constructor
 * and still settable afterwards.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public class ComponentClickedEventArgs : EventArgs
{
    public Guid Uuid { get; set; }

    public ComponentClickedEventArgs(Guid uuid)
    {
        Uuid = uuid;
    }
}

public class ComponentLoadedEventArgs : EventArgs
{
    public WELSAVEL.R2S.Model.Components.Component Component { get; set; }

    public ComponentLoadedEventArgs(WELSAVEL.R2S.Model.Components.Component component)
    {
        Component = component;
    }
}
