/*
 * Immutable event data that holds a pane's new width and height, set once in the constructor.
 */
using System;

namespace WELSAVEL.R2S.Model.Client.Components.DockPane
{
    public class DockPaneSizeChangedEventArgs : EventArgs
    {
        readonly int width, height;

        public DockPaneSizeChangedEventArgs(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width => width;
        public int Height => height;
    }
}
