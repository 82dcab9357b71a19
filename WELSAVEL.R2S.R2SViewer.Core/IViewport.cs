/*
 * Describes a viewport: an arbitrary tag, an optional client rectangle, an optional tone-mapping
 * exposure and visibility.
 */
using System.Drawing;

namespace WELSAVEL.R2S.R2SViewer.Core;

public interface IViewport
{
    object? Tag { get; set; }

    RectangleF? ClientRect { get; }

    double? ToneMappingExposure { get; set; }

    bool Visible { get; set; }
}
