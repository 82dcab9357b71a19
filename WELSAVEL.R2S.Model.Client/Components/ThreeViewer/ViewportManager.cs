/*
 * Keeps viewports in insertion order and finds which one receives pointer input at a client
 * position, treating later-added viewports as lying above earlier ones.
 */
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public class ViewportManager
    {
        private readonly List<Viewport> viewports = new();
        private readonly IReadOnlyList<Viewport> readOnlyViewports;
        /// <summary>
        /// A read-only wrapper over the internal list, so callers see later Add, Remove and Clear
        /// calls but cannot change the list themselves.
        /// </summary>
        public virtual IReadOnlyList<Viewport> Viewports { get ; }

        public ViewportManager()
        {
            readOnlyViewports = viewports.AsReadOnly();
            Viewports = readOnlyViewports;
        }

        public void Add(Viewport viewport) => viewports.Add(viewport);

        public bool Remove(Viewport viewport) => viewports.Remove(viewport);

        public void Clear() => viewports.Clear();

        /// <summary>
        /// Finds the visible viewport under a client position: the last added one on top, a viewport without a
        /// client rectangle covering the whole window.
        /// </summary>
        public Viewport HitTest(System.Numerics.Vector2 clientPosition)
        {
            for (var i = viewports.Count - 1; i >= 0; i--)
            {
                var viewport = viewports[i];
                if (!viewport.Visible)
                    continue;

                // A visible viewport without a rectangle matches any position, hiding earlier ones
                // beneath it; RectangleF.Contains counts the left and top edges but not the right
                // and bottom.
                if (viewport.ClientRect == null || viewport.ClientRect.Value.Contains(clientPosition.X, clientPosition.Y))
                    return viewport;
            }

            return null;
        }

        /// <summary>
        /// Doubles are narrowed to float before testing.
        /// </summary>
        public Viewport HitTest(WELSAVEL.R2S.Core.DataTransfer.Vector2D clientPosition) =>
            HitTest(new System.Numerics.Vector2((float)clientPosition.X, (float)clientPosition.Y));
    }


}
