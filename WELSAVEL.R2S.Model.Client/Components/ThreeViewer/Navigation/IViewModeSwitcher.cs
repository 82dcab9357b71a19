using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public interface IViewModeSwitcher
{
    event EventHandler<EventArgs> Changed;

    /// <summary>
    /// Check the matching Can method before calling a Switch method; SwitchToPlan and
    /// SwitchToPointCloud document NotImplementedException.
    /// </summary>
    bool CanSwitchToPointCloud();

    bool CanNavigateFromFlatToSphericalOnViewer();

    bool CanSwitchToPlan();

    /// <summary>
    /// Switch to plan mode
    /// </summary>
    /// <exception cref="NotImplementedException" />
    Task SwitchToPlan();

    /// <summary>
    /// Switch to Point Cloud mode
    /// </summary>
    /// <exception cref="NotImplementedException" />
    Task SwitchToPointCloud();
    Task SwitchToSpherical();
    ProjectBoundingBox ProjectBoundingBox { get; set; }
    bool IsImageAsset { get; }
}
