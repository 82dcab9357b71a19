/*
 * Shared base for viewer pointer handlers: subclasses implement the event methods and call the
 * protected helpers. Hover state lives in two collections: the set of objects the pointer has
 * entered, and a map from objects that stopped being hit to the UTC time they were first missed.
 * CheckForObjectIntersection sends OnEnter to new hits and OnMouseMove to polygon markups that
 * were already entered. It sends OnExit only after an object has been missing for the exit delay,
 * so a brief gap in hits does not cause an exit followed by an enter. ExitMouseOverObjects sends
 * OnExit to every entered object at once and resets both collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.R2SViewer.Core;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using Microsoft.AspNetCore.Components.Web;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Input;

public abstract class PointerInputHandlerBase : IPointerInputHandler
{
    /// <summary>
    /// Used by ZoomByWheel; it is divided by a further 25 there.
    /// </summary>
    protected const double WheelDeltaToFovStep = 0.025;

    /// <summary>
    /// Grace period an object must stay un-hit before it receives OnExit.
    /// </summary>
    private readonly TimeSpan exitDelay = TimeSpan.FromMilliseconds(250);
    protected HashSet<IPointerInteractive> MouseOverObjects { get; set; }

    protected Dictionary<IPointerInteractive, DateTime> MouseOverObjectRequestToExit { get; set; }

    protected PointerInputHandlerBase(ThreeViewer viewer, IIntersectionTester intersectionTester)
    {
        Viewer = viewer;
        IntersectionTester = intersectionTester;
        MouseOverObjects = new HashSet<IPointerInteractive>();
        MouseOverObjectRequestToExit = new Dictionary<IPointerInteractive, DateTime>();
    }

    public abstract Task PointerDown(Viewport viewport, PointerEventArgs pointerEventArgs);
        
    public abstract Task Click(Viewport viewport, MouseEventArgs mouseEventArgs);
        
    public abstract Task MouseWheel(Viewport viewport, WheelEventArgs wheelEventArgs);
        
    public abstract ValueTask PointerMove(Viewport viewport, bool canPan, PointerEventArgs pointerEventArgs);
        
    public abstract Task MouseOut(Viewport viewport, MouseEventArgs mouseEventArgs);

    protected async Task CheckForObjectIntersection(IViewport viewport, Vector2 mouse, PointerEventArgs pointerEventArgs)
    {
        // Hits are handled in the order the tester returns them. An identifier with no interactive
        // object is skipped.
        var identifiers = IntersectionTester.GetIntersectingObjectIdentifiers(viewport, mouse);
        HashSet<IPointerInteractive> newMouseOverObjects = new HashSet<IPointerInteractive>();
        foreach (var hit in identifiers)
        {
            var toHandle = IntersectionTester.GetInteractiveFromIdentifier(hit);

            if (toHandle is null) continue;
            // A hit cancels any pending exit, so an object that comes back within the delay stays
            // entered and gets no second OnEnter.
            MouseOverObjectRequestToExit.Remove(toHandle);

            newMouseOverObjects.Add(toHandle);
            // HashSet.Add returns true only for objects not already entered.
            if (MouseOverObjects.Add(toHandle))
            {
                var eventArgs =
                    new PointerInteractionEventArgs(toHandle, pointerEventArgs.ClientX, pointerEventArgs.ClientY);
                await toHandle.OnEnter(Viewer, eventArgs);
                if (eventArgs.IsHandled) // a handled enter stops processing of the remaining hits
                {
                    // Hits after this one are not added to newMouseOverObjects. Any of them that
                    // were already entered are therefore queued for exit below.
                    break;
                }
            }
            else if (toHandle is MarkupPolygonDrawable)
            {
                var mouseMoveEventArgs = new PointerInteractionEventArgs(toHandle, pointerEventArgs.ClientX, pointerEventArgs.ClientY);
                await toHandle.OnMouseMove(mouse, mouseMoveEventArgs);
            }
        }

        foreach (var exitObject in MouseOverObjects.Except(newMouseOverObjects).ToList())
        {
            // TryAdd keeps the first timestamp, so repeated misses do not restart the delay.
            MouseOverObjectRequestToExit.TryAdd(exitObject, DateTime.UtcNow);
        }

        // Iterates over a snapshot because entries are removed inside the loop.
        foreach (var exitObject in MouseOverObjectRequestToExit.ToList())
        {
            // Skips entries newer than now minus 250 ms. An object queued at time t exits on the
            // first call at or after t+250 ms, so the exit happens only when this method runs
            // again.
            if (exitObject.Value > DateTime.UtcNow.Subtract(exitDelay)) continue;

            MouseOverObjectRequestToExit.Remove(exitObject.Key);
            
            if (MouseOverObjects.Remove(exitObject.Key))
            {
                var eventArgs =
                    new PointerInteractionEventArgs(exitObject.Key, pointerEventArgs.ClientX, pointerEventArgs.ClientY);
                await exitObject.Key.OnExit(Viewer, eventArgs);
            }
        }

        Viewer.RequestRedraw();
    }
    
    /// <summary>
    /// Converts a client (pixel) position to normalised device coordinates of the given rectangle: -1 to 1, Y up.
    /// </summary>
    protected static Vector2 ToNormalizedDeviceCoordinates(System.Drawing.RectangleF clientRect, double clientX, double clientY) =>
        new((float)(((clientX - clientRect.Left) / clientRect.Width * 2) - 1), (float)(1 - ((clientY - clientRect.Top) / clientRect.Height * 2)));

    /// <summary>
    /// Tells the objects under the pointer that it has entered or left them.
    /// </summary>
    protected Task HandleIntersection(IViewport viewport, Vector2 mouse, PointerEventArgs pointerEventArgs) =>
        CheckForObjectIntersection(viewport, mouse, pointerEventArgs);

    /// <summary>
    /// Zooms the viewport's view in (wheel up) or out (wheel down), within the view's zoom limits.
    /// </summary>
    protected Task ZoomByWheel(Viewport viewport, WheelEventArgs wheelEventArgs)
    {
        var view = viewport.View;
        // Zoom is multiplied by exp(-DeltaY*0.001). For example, DeltaY 100 gives a factor of
        // about 0.905, and -100 gives about 1.105, so each wheel step changes zoom proportionally.
        var zoom = view.Zoom * Math.Exp(-wheelEventArgs.DeltaY * WheelDeltaToFovStep / 25);
        // The result is clamped to View.MinZoom and View.MaxZoom before it is applied.
        view.SetZoom(Math.Clamp(zoom, View.MinZoom, View.MaxZoom), CancellationToken.None);
        Viewer.RequestRedraw();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Tells every object under the pointer that the pointer has left it.
    /// </summary>
    protected async Task ExitMouseOverObjects(MouseEventArgs mouseEventArgs)
    {
        // Iterates over a snapshot because OnExit is awaited while the set is read. Objects still
        // waiting out the delay are in this set too, so they also get OnExit here.
        foreach (var exitObject in MouseOverObjects.ToList())
        {
            var eventArgs = new PointerInteractionEventArgs(exitObject, mouseEventArgs.ClientX, mouseEventArgs.ClientY);
            await exitObject.OnExit(Viewer, eventArgs);
        }

        MouseOverObjects.Clear();
        MouseOverObjectRequestToExit.Clear();
        Viewer.RequestRedraw();
    }

    public ThreeViewer Viewer { get; }
    public IIntersectionTester IntersectionTester { get; }
}
