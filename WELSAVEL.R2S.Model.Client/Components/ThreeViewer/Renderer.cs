/*
 * Draws viewports onto one shared WebGL renderer and times each stage. Statistics holds the
 * current frame's timings: StartFrame swaps in a fresh object and raises FrameStarted,
 * CompleteFrame raises FrameCompleted, and each drawing method adds its elapsed milliseconds to
 * the object that is current when it starts. For each viewport, OverlayViewport clears an optional
 * border and the client area under a scissor box, draws the image scene with the perspective
 * camera, clears depth and draws the 2D overlay scene. Render then adds the HUD scene on top.
 */
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Rendering;
using System.Diagnostics;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public class Renderer
{
    public IWindowInfoSource Viewer { get; }

    public virtual WebGlRenderer GlRenderer { get; }

    public event EventHandler<EventArgs> FrameStarted;

    public event EventHandler<EventArgs> FrameCompleted;

    /// <summary>
    /// StartFrame replaces this object rather than resetting it, so a reference returned earlier
    /// keeps the finished frame's numbers.
    /// </summary>
    public FrameStatistics Statistics { get; private set; }

    public Renderer(IWindowInfoSource viewer, WebGlRenderer glRenderer)
    {
        Viewer = viewer;
        GlRenderer = glRenderer;
        Statistics = new FrameStatistics();
    }

    /// <summary>
    /// Starts the statistics of a new frame.
    /// </summary>
    public FrameStatistics StartFrame()
    {
        Statistics = new FrameStatistics();
        FrameStarted?.Invoke(this, EventArgs.Empty);
        return Statistics;
    }

    public void CompleteFrame()
    {
        FrameCompleted?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Renders a viewport: its image and 2D overlay scenes, then its heads-up display over them.
    /// </summary>
    public async Task Render(Viewport viewport, IR2SCamera overrideActiveCamera = null, IR2SCamera overrideOverlay2DCamera = null, IR2SCamera overrideHudCamera = null)
    {
        await OverlayViewport(viewport, overrideActiveCamera, overrideOverlay2DCamera);

        // The HUD pass is skipped, with no time recorded, unless the scene has a HUD scene and the
        // chosen camera implements ICamera.
        var hudCamera = overrideHudCamera ?? viewport.Scene.PrimaryHudCamera;
        if (viewport.Scene.HudScene != null && hudCamera is ICamera threeHudCamera)
        {
            var sw = Stopwatch.StartNew();
            // Clearing depth first keeps HUD objects from being hidden by anything drawn in the
            // image or overlay passes.
            await GlRenderer.ClearDepth();
            await GlRenderer.RenderAsync(viewport.Scene.HudScene, threeHudCamera);
            Statistics.HudRenderMilliseconds += sw.ElapsedMilliseconds;
        }
    }

    public async Task Clear()
    {
        var stats = this.Statistics;
        var cc = this.Viewer.WindowInfo;
        var sw = Stopwatch.StartNew();

        // Resets the GL viewport to the whole window so the clear covers all of it, since
        // OverlayViewport may have narrowed the viewport to one rectangle.
        await this.GlRenderer.SetViewport(new System.Drawing.RectangleF(0, 0, cc.Width, cc.Height));

        await this.GlRenderer.Clear();

        stats.ClearMilliseconds += sw.ElapsedMilliseconds;
    }

    public virtual async Task OverlayViewport(Viewport viewport, IR2SCamera overrideActiveCamera = null, IR2SCamera overrideOverlay2DCamera = null)
    {
        var stats = this.Statistics;
        var wi = this.Viewer.WindowInfo;


        if (viewport.BorderSize != null)
        {
            if (viewport.BorderColour != null)
            {
                await this.GlRenderer.SetClearColour(System.Drawing.ColorTranslator.ToHtml(viewport.BorderColour.Value));
            }
            else
            {
                await this.GlRenderer.SetClearColour("#3D3F43");
            }

            // Client rectangles count y down from the window top, while GL scissor boxes count up
            // from the bottom, so y is flipped. With window top 0 and height 800, client top 100,
            // height 200 and border 2, y1 = 800 - 200 - 100 - 2 = 498, and the box is 204 high.
            var x1 = viewport.ClientRect.Value.Left - wi.Left - viewport.BorderSize.Value;
            var y1 = wi.Height - viewport.ClientRect.Value.Height - (viewport.ClientRect.Value.Top - wi.Top) - viewport.BorderSize.Value;
            var width = viewport.ClientRect.Value.Width + viewport.BorderSize.Value * 2;
            var borderHeight = viewport.ClientRect.Value.Height + viewport.BorderSize.Value * 2;
            await this.GlRenderer.SetScissor(new System.Drawing.RectangleF(x1, y1, width, borderHeight));

            // The scissor test is on only for this clear, so just the border box takes the border
            // colour; the client area inside it is cleared again below.
            await this.GlRenderer.SetScissorTest(true);
            await this.GlRenderer.Clear();
            await this.GlRenderer.SetScissorTest(false);
        }

        if (viewport.Background != null)
        {
            await this.GlRenderer.SetClearColour(System.Drawing.ColorTranslator.ToHtml(viewport.Background.Value));
        }
        else
        {
            await this.GlRenderer.SetClearColour("#3D3F43");
        }

        // If the viewport has no client rectangle, this stays null: there is no scissor clear and
        // no viewport change, and the scene renders into whatever GL viewport is already set.
        System.Drawing.RectangleF? scissorRect = null;

        if (viewport.ClientRect != null)
        {
            var x1 = viewport.ClientRect.Value.Left - wi.Left;
            var y1 = wi.Height - viewport.ClientRect.Value.Height - (viewport.ClientRect.Value.Top - wi.Top);
            var width = viewport.ClientRect.Value.Width;
            scissorRect = new System.Drawing.RectangleF(x1, y1, width, viewport.ClientRect.Value.Height);
            await this.GlRenderer.SetScissor(scissorRect.Value);

            await this.GlRenderer.SetScissorTest(true);
            await this.GlRenderer.Clear();
            await this.GlRenderer.SetScissorTest(false);

        }

        await this.GlRenderer.SetToneMappingExposure(viewport.ToneMappingExposure);

        // The chosen camera must implement ICamera, or the cast below throws.
        var activeCamera = overrideActiveCamera ?? viewport.Scene.PrimaryPerspectiveCamera;

        if (scissorRect != null)
        {
            await this.GlRenderer.SetViewport(scissorRect.Value);
        }

        var sw = Stopwatch.StartNew();
        await this.GlRenderer.RenderAsync(viewport.Scene.ImageScene, (ICamera)activeCamera);
        stats.PerspectiveRenderMilliseconds += sw.ElapsedMilliseconds;
        sw.Restart();

        // Clearing depth between the passes lets the 2D overlay draw over the 3D image regardless
        // of depth.
        await this.GlRenderer.ClearDepth();
        stats.ClearDepthMilliseconds += sw.ElapsedMilliseconds;
        sw.Restart();

        var overlay2DCamera = overrideOverlay2DCamera ?? viewport.Scene.PrimaryOverlay2DCamera;

        await this.GlRenderer.RenderAsync(viewport.Scene.Overlay2DScene, (ICamera)overlay2DCamera);
        stats.OrthograhicRenderMilliseconds += sw.ElapsedMilliseconds;
        sw.Restart();
    }
}
