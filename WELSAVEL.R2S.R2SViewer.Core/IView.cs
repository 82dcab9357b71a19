using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System.Threading;

namespace WELSAVEL.R2S.R2SViewer.Core;

public interface IView
{
    /// <summary>
    /// Flag indicating the view is split.  This means the left and right eyes have diverged enough
    /// to render a true 3D scene.
    /// </summary>
    bool IsViewSplit { get; set; }

    /// <summary>
    /// Gets or sets the current sub-asset.  Returns -1 if there is no current sub-asset.
    /// </summary>
    int CurrentSubAssetIndex { get; set; }

    /// <summary>
    /// Gets or sets the current level of detail.  The level of detail is determined by the
    /// scale of the current image relative to the render size the viewer provides.
    /// </summary>
    int CurrentLevelOfDetail { get; set; }

    /// <summary>
    /// Gets or sets the yaw.  Yaw is left and right.
    /// </summary>
    double Yaw { get; set; }

    /// <summary>
    /// Gets or sets the pitch.  Pitch is up and down.
    /// </summary>
    double Pitch { get; set; }

    /// <summary>
    /// Gets or sets the roll.  Roll is a tilt to left and right.
    /// </summary>
    double Roll { get; set; }

    /// <summary>
    /// Gets or sets the position of the camera.
    /// </summary>
    Vector3D Position { get; set; }

    /// <summary>
    /// Gets or sets the position of the overlay camera.
    /// </summary>
    Vector3D OverlayCameraPosition { get; set; }

    /// <summary>
    /// Zoom itself has no setter; zoom changes go through SetZoom.
    /// </summary>
    double PixelZoomFactor { get; set; }
    double FieldOfView { get; set; }

    /// <summary>
    /// Returns the current zoom level of the environment texture based on the track
    /// information.
    /// </summary>
    double Zoom { get; }

    /// <summary>
    /// Gets and sets the highest level of detail seen.  This is used to render the virtual tour
    /// in the background at the highest quality.
    /// </summary>
    int MaximumLevelOfDetailSeen { get; set; }
    ViewMode ViewMode { get; }
    /// <summary>
    /// Exposed so work started for a look-at can observe its cancellation.
    /// </summary>
    CancellationToken LookAtCancellationToken { get; }

    /// <summary>
    /// BeginInitialize and EndInitialize are declared as a pair around the view's setup.
    /// </summary>
    void BeginInitialize();

    void EndInitialize();

    /// <summary>
    /// Takes a cancellation token, so a zoom change can be abandoned before it completes.
    /// </summary>
    void SetZoom(double zoom, CancellationToken ct);

    double GetZoomScale();
}
