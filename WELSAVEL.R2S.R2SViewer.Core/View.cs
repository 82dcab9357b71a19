using System.Numerics;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core.Tweens;

namespace WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// A class that represents a view of a R2S asset.
/// </summary>
public partial class View : IView
{

    /// <summary>
    /// The maximum zoom that a view can have.
    /// </summary>
    public const double MaxZoom = 20;

    /// <summary>
    /// The minimum zoom that  a view can have.
    /// </summary>
    public const double MinZoom = 0.05;

    private CancellationTokenSource lookAtCancellationTokenSource = new();
    private int currentSubAssetIndex;
    private double currentPixelZoomFactor = 1;
    /// <summary>
    /// 55 degrees expressed in radians, about 0.96.
    /// </summary>
    private double fieldOfView = 55.0 * (Math.PI / 180.0);
    private double zoom = 1;
    private ViewMode viewMode;

    /// <summary>
    /// Event that is triggered when the view mode is changed
    /// </summary>
    public event EventHandler<ViewMode>? ViewModeChanged;

    /// <summary>
    /// Event that is fired when the view has changed
    /// </summary>
    public event EventHandler<EventArgs>? ViewChanged;

    /// <summary>
    /// Event that is triggered when the pixel zoom factor changes.
    /// </summary>
    public event EventHandler<EventArgs>? PixelZoomFactorChanged;

    /// <inheritdoc />
    public CancellationToken LookAtCancellationToken { get; private set; } = CancellationToken.None;

    public virtual ViewMode ViewMode { get; set; }

    public virtual bool IsPointCloudMode => ViewMode == ViewMode.PointCloud;

    public virtual int CurrentSubAssetIndex
    {
        get => currentSubAssetIndex;
        set => currentSubAssetIndex = value;
    }

    /// <inheritdoc />
    public bool IsViewSplit { get; set; }

    /// <inheritdoc />
    public double ProjectionScalingFactor { get; } = 10000;

    /// <inheritdoc />
    public virtual double Pitch { get; set; } = 10;

    /// <inheritdoc />
    public virtual double Roll { get; set; }

    /// <inheritdoc />
    public virtual double Yaw { get; set; }

    /// <inheritdoc />
    public double FieldOfView { get; set; } = 55.0 * (Math.PI / 180.0);

    /// <inheritdoc />
    public virtual double Zoom { get; protected set; } = 1;

    /// <inheritdoc />
    public double PixelZoomFactor { get; set; } = 1;


    /// <inheritdoc />
    public TagId? SelectedTagId { get; set; }

    /// <inheritdoc />
    public PointCloudId? PointCloudId { get; set; }

    /// <summary>
    /// Updates the zoom of the view.
    /// </summary>
    /// <param name="zoom">the zoom to set</param>
    public void SetZoom(double zoom, CancellationToken ct)
    {
        // The zoom is stored as given. MinZoom and MaxZoom are not applied here, so callers must
        // keep the value in range.
        BeginInitialize();
        try
        {
            Zoom = zoom;
            // The level of detail is recomputed inside the same BeginInitialize/EndInitialize pair
            // as the zoom change. Finally closes the pair even if the calculation throws.
            LodCalculator.SetLevelOfDetail(this, ct);
        }
        finally
        {
            EndInitialize();
        }
    }

    public virtual int MaximumLevelOfDetailSeen { get; set; }

    /// <inheritdoc />
    public int CurrentLevelOfDetail { get; set; }

    public virtual ILodCalculator LodCalculator { get; }


    private int suppressCount = 0;
}
