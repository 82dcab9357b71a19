/*
 * Event data for a viewer resize, carrying the window information passed in.
 */
using System;
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client;

public class ViewerResizedEventArgs : EventArgs
{
    public WindowInfo WindowInfo { get; }

    public ViewerResizedEventArgs(WindowInfo windowInfo)
    {
        WindowInfo = windowInfo;
    }
}
