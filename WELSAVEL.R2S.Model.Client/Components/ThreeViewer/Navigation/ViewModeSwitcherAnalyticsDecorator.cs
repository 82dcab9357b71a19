/*
 * Wraps another IViewModeSwitcher and forwards every member to it unchanged.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation;

public class ViewModeSwitcherAnalyticsDecorator : IViewModeSwitcher
{
    /// <summary>
    /// Keeps its own copy of the subscribers in parallel with those on the inner switcher; nothing
    /// here raises it.
    /// </summary>
    private EventHandler<EventArgs> ChangedEvent;

    public ViewModeSwitcherAnalyticsDecorator(IViewModeSwitcher inner)
    {
        Inner = inner;
    }

    public IViewModeSwitcher Inner { get; }

    /// <summary>
    /// Subscriptions go to the inner switcher, so its own raises reach these handlers, while the
    /// local copy stays in step.
    /// </summary>
    public event EventHandler<EventArgs> Changed
    {
        add
        {
            Inner.Changed += value;
            ChangedEvent += value;
        }

        remove
        {
            Inner.Changed -= value;
            ChangedEvent -= value;
        }
    }

    /// <summary>
    /// Both reads and writes go straight to the inner switcher.
    /// </summary>
    public ProjectBoundingBox ProjectBoundingBox
    {
        get => Inner.ProjectBoundingBox;
        set => Inner.ProjectBoundingBox = value;
    }

    public bool IsImageAsset => Inner.IsImageAsset;

    public bool CanSwitchToPointCloud() => Inner.CanSwitchToPointCloud();

    public bool CanNavigateFromFlatToSphericalOnViewer() => Inner.CanNavigateFromFlatToSphericalOnViewer();

    public bool CanSwitchToPlan() => Inner.CanSwitchToPlan();

    public Task SwitchToPlan() => Inner.SwitchToPlan();

    public Task SwitchToPointCloud() => Inner.SwitchToPointCloud();

    public Task SwitchToSpherical() => Inner.SwitchToSpherical();
}
