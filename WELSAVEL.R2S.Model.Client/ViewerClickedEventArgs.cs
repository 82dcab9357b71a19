/*
 * Event data for a viewer click, carrying the clicked 3D position, which may be null.
 */
using System;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client;

public class ViewerClickedEventArgs : EventArgs
{
    public Vector3D? Position { get; }

    public ViewerClickedEventArgs(Vector3D? position)
    {
        Position = position;
    }
}
