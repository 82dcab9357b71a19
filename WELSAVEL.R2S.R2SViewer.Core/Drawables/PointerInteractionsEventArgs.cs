/*
 * Carries all the interactive objects found at one pointer position together with that position, a
 * many-object form of the single pointer event arguments.
 */
using System;
using System.Collections.Generic;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public partial class PointerInteractionsEventArgs : EventArgs
{
    private readonly List<IPointerInteractive> pointerInteractives;
    private readonly double x;
    private readonly double y;

    public List<IPointerInteractive> PointerInteractives { get; }
    public double PositionX { get; }
    public double PositionY { get; }
}
