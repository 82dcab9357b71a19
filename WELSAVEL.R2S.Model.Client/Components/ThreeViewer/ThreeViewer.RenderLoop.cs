/*
 * Drives the viewer's frame loop from callbacks made by JavaScript. RenderFrame decides for each
 * timestamp whether anything calls for drawing. If so, it updates the scene, runs the view-change
 * handler when flagged, clears, renders every visible viewport, does the debounced tile work when
 * due, then cleans up. Timing state lives in lastUpdated and lastDebouncedWorkTime, and
 * needsUpdate and debouncedWorkRequired act as request flags that are cleared here.
 */
using WELSAVEL.R2S.Model.Client.UrlHandling;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using WELSAVEL.R2S.R2SViewer.Core.Rendering;
using Microsoft.JSInterop;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

#nullable enable

public partial class ThreeViewer
{
    /// <summary>
    ///     Switches between the upper and lower view of the layers, unless a measurement is in progress.
    /// </summary>
    /// <returns></returns>
    public async Task SwitchUpperLowerViewAsync()
    {
        if (ViewerMeasurementEngine.IsMeasuring)
            return;

        await this.LayerManager.ToggleUpperLowerView();
        // Marks the Blazor component for re-rendering once the layer toggle has finished.
        shouldRenderBlazor = true;
    }

    /// <summary>
    ///     Called by the page's key events with whether Shift is held.
    /// </summary>
    [JSInvokable]
    public void SetShiftPressed(bool isPressed) => KeyPressesUtils.SetKeyPressed(Key.Shift, isPressed);

    /// <summary>
    ///     Renders a frame with the provided timestamp in milliseconds.
    /// </summary>
    /// <param name="timestamp">The timestamp in milliseconds.</param>
    /// <returns></returns>
    [JSInvokable]
    public async Task RenderFrame(double timestamp)
    {
        // Suspend skips all work, including the debounce bookkeeping, so both timers keep their
        // last values until rendering resumes.
        if (RenderState == RenderState.Suspend)
            return;

        var currentTime = TimeSpan.FromMilliseconds(timestamp);
        // True once more than the interval has passed since the last debounced pass. For example,
        // with an interval of 200 ms, a last pass at 1000 ms and a frame at 1250 ms, 250 > 200
        // gives true.
        var debouncedWorkTimeIsDue = (currentTime - lastDebouncedWorkTime) > debouncedWorkTimeInterval;
        // Measured from the last drawn frame rather than the last callback, because lastUpdated
        // only moves when a frame is drawn.
        var deltaMilliseconds = currentTime - lastUpdated;

        // A frame is drawn if any of these holds. The maximumNoDrawTime term forces a periodic
        // redraw even when the viewer is otherwise idle.
        if (RenderState == RenderState.Render
            || Scene.HasActiveTweens
            || needsUpdate
            || PointCloudViewer.IsPointCloudLoaded
            || (debouncedWorkRequired && debouncedWorkTimeIsDue)
            || deltaMilliseconds > maximumNoDrawTime)
        {
            lastUpdated = currentTime;
            SimulationTime time = new SimulationTime(currentTime, deltaMilliseconds);

            // Cleared before the scene update, so a request raised during this frame's work
            // survives to the next frame.
            needsUpdate = false;
            
            var frameStatistics = Renderer.StartFrame();
            var viewports = ViewportManager.Viewports;

            var updateStopwatch = Stopwatch.StartNew();
            await Scene.Update(View, time);
            // Adds the update time in whole milliseconds to the statistics of the frame opened
            // above.
            frameStatistics.UpdateMilliseconds += updateStopwatch.ElapsedMilliseconds;

            if (viewHasChanged)
            {
                await OnViewChanged(View);
            }

            await Renderer.Clear();
            ((IJSInProcessObjectReference)R2SViewerInterop.Reference).InvokeVoid("clearRenderedMeshes");

            foreach (var viewport in viewports)
            {
                if (!viewport.Visible)
                {
                    continue;
                }
                await Renderer.Render(
                    viewport,
                    viewport.OverrideActiveCamera,
                    viewport.OverrideOverlay2DCamera,
                    viewport.OverrideHudCamera
                    );
            }
            
            // If the work is not yet due, debouncedWorkRequired is set instead. A later frame
            // where the interval has elapsed then satisfies the draw condition on its own and runs
            // this block.
            if (debouncedWorkTimeIsDue)
            {
                debouncedWorkRequired = false;
                lastDebouncedWorkTime = currentTime;
                if (View.ViewMode != ViewMode.Draft)
                    UpdateTileQueuePriority();
            }
            else
            {
                debouncedWorkRequired = true;
            }

            // Closes the frame started by StartFrame after all viewports have rendered.
            Scene.CleanUp();
            Renderer.CompleteFrame();
        }
    }
}
