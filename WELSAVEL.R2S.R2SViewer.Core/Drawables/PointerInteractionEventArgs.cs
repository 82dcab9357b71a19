/*
 * Carries one pointer event: the interactive object hit, the pointer position, and a flag a
 * handler can set to mark the event handled.
 */
using System;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public partial class PointerInteractionEventArgs : EventArgs
{
    private readonly IPointerInteractive pointerInteractive;
    private readonly double x;
    private readonly double y;
    /// <summary>
    /// Starts false; a handler sets it true, as a hotspot click does.
    /// </summary>
    private bool isHandled = false;

    public IPointerInteractive Object { get; }
    public double PositionX { get; }
    public double PositionY { get; }
    public bool IsHandled
    {
        get => isHandled;
        set => isHandled = value;
    }
}
