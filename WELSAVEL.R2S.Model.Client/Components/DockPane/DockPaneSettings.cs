/*
 * Holds a dock pane's stored size, minimum sizes, expansion and position. OpenLeft is true only
 * when the pane is expanded and docked at TopLeft or BottomLeft.
 */
using System.ComponentModel.DataAnnotations;

namespace WELSAVEL.R2S.Model.Client.Components.DockPane
{
    public class DockPaneSettings
    {
        public int Height { get; set; }
        public int Width { get; set; }
        public int MinHeight { get; set; }
        public int MinWidth { get; set; }
        public bool IsExpanded { get; set; }
        public DockPanePosition DockPanePosition { get; set; }
        public bool OpenLeft => IsExpanded && DockPanePosition is DockPanePosition.TopLeft or DockPanePosition.BottomLeft;
    }
}
