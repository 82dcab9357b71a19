using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

/// <summary>
/// A measurement that stands at one position.
/// </summary>
public interface IPositionableMeasurement
{
    /// <summary>
    /// The one point this measurement is placed at; read-only here.
    /// </summary>
    Vector3D Position { get; }
}
