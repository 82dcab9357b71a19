using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public class ViewportManager
    {
        private readonly List<Viewport> viewports = new();
        private readonly IReadOnlyList<Viewport> readOnlyViewports;
        public virtual IReadOnlyList<Viewport> Viewports { get ; }
    }


}
