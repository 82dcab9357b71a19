namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules;

public class ComponentClickedEventArgs : EventArgs
{
    public Guid Uuid { get; set; }
}

public class ComponentLoadedEventArgs : EventArgs
{
    public WELSAVEL.R2S.Model.Components.Component Component { get; set; }
}
