/*
 * Splits one viewer into two stacked viewports, found by their "PrimaryView" and "SecondaryView"
 * tags. OpenSplitScreen looks them up if needed, then OnToggle gives the upper secondary view full
 * exposure and the input, dims the lower primary view, lays out both halves and subscribes to
 * Resized so the halves follow window changes. CloseSplitScreen undoes the layout and, through
 * Dispose, drops that subscription. OnInteract sets the cursor to show which half takes input.
 */
using WELSAVEL.R2S.R2SViewer.Core;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public class SplitViewerUtility : IDisposable
{
    /// <summary>
    /// The renderer reads this through Viewport.ToneMappingExposure, so the inactive half is drawn
    /// at half brightness.
    /// </summary>
    private const double ViewportDisabledExposure = 0.5;
    private const double ViewportEnabledExposure = 1.0;
    private IPointSelectionViewer viewer;
    /// <summary>
    /// Lets Dispose remove the handler only after it has been added.
    /// </summary>
    private bool viewerEventsAttached;

    public Viewport CurrentViewport { get; private set; }
    public Viewport PrimaryViewport { get; private set; }
    public Viewport SecondaryViewport { get; private set; }

    private Viewport viewport1, viewport2, viewport3;

    public async Task OnToggle(IPointSelectionViewer viewer, WindowInfo windowInfo)
    {
        viewer.View.IsViewSplit = true;
        this.viewer = viewer;
        this.SecondaryViewport.ToneMappingExposure = ViewportEnabledExposure;
        this.PrimaryViewport.ToneMappingExposure = ViewportDisabledExposure;
        // Making the secondary view current means OnInteract shows a crosshair over it and no-drop
        // over the primary view.
        this.CurrentViewport = this.SecondaryViewport;
        await ResizeViewports(windowInfo);

        viewer.Resized += Viewer_Resized;
        viewerEventsAttached = true;

        await viewer.OnWindowResize();
    }

    private async Task ResizeViewports(WindowInfo windowInfo)
    {
        var viewWidth = windowInfo.Width;
        // Each half gets half the window height. With Top 0 and Height 600, the secondary view
        // covers y 0–300 and the primary view y 300–600, both at full width.
        var viewHeight = windowInfo.Height / 2f;

        PrimaryViewport.ClientRect = new System.Drawing.RectangleF((float)windowInfo.Left, (float)windowInfo.Top + viewHeight, viewWidth, viewHeight);

        SecondaryViewport.Visible = true;
        SecondaryViewport.ClientRect = new System.Drawing.RectangleF(windowInfo.Left, windowInfo.Top, viewWidth, viewHeight);
        await Task.CompletedTask;
    }

    private async void Viewer_Resized(object sender, ViewerResizedEventArgs e)
    {
        await ResizeViewports(e.WindowInfo);
    }

    /// <summary>
    /// Shows a crosshair over the current viewport and no-drop over the other one. Viewports with
    /// other tags are left unchanged, and nothing happens before a primary viewport is known.
    /// </summary>
    public async Task OnInteract(Viewport viewport, IViewer viewer)
    {
        if (PrimaryViewport != null)
        {
            if ("PrimaryView".Equals(viewport.Tag))
            {
                if (this.CurrentViewport == this.PrimaryViewport)
                {
                    await viewer.SetCursor("crosshair");
                }
                else
                {
                    await viewer.SetCursor("no-drop");
                }
            }
            else if ("SecondaryView".Equals(viewport.Tag))
            {
                if (this.CurrentViewport == this.PrimaryViewport)
                {
                    await viewer.SetCursor("no-drop");
                }
                else
                {
                    await viewer.SetCursor("crosshair");
                }
            }
        }
    }

    public void Dispose()
    {
        if (viewerEventsAttached)
        {
            this.viewer.Resized -= Viewer_Resized;
            this.viewerEventsAttached = false;
        }
    }

    /// <summary>
    /// Takes the primary and the secondary viewport (by their tags) from the viewer's viewports.
    /// </summary>
    public void Initalize(IReadOnlyList<Viewport> viewports)
    {
        // Either property stays null if no viewport has that tag.
        PrimaryViewport = viewports.FirstOrDefault(v => "PrimaryView".Equals(v.Tag));
        SecondaryViewport = viewports.FirstOrDefault(v => "SecondaryView".Equals(v.Tag));
        CurrentViewport = PrimaryViewport;
    }

    /// <summary>
    /// Splits the viewer: the primary view below, the secondary view above, which takes the input.
    /// </summary>
    public async Task OpenSplitScreen(IPointSelectionViewer viewer, WindowInfo windowInfo)
    {
        if (PrimaryViewport == null || SecondaryViewport == null)
        {
            Initalize(viewer.ViewportManager.Viewports);
        }

        await OnToggle(viewer, windowInfo);
    }

    /// <summary>
    /// Shows the primary view alone again.
    /// </summary>
    public void CloseSplitScreen(View view)
    {
        view.IsViewSplit = false;

        if (PrimaryViewport != null)
        {
            // A null ClientRect makes the renderer skip the scissor clear and the viewport change
            // for this viewport.
            PrimaryViewport.ClientRect = null;
            PrimaryViewport.ToneMappingExposure = ViewportEnabledExposure;
        }

        if (SecondaryViewport != null)
        {
            SecondaryViewport.Visible = false;
        }

        CurrentViewport = PrimaryViewport;
        Dispose();
        // The viewer is null if the split was never opened, and then no redraw is requested.
        viewer?.RequestRedraw();
    }

    public Task SetViewportCursor(IViewer viewer, Viewport viewport) => OnInteract(viewport, viewer);
}
