namespace WELSAVEL.R2S.Model.Client.Navigation;

/// <summary>
/// Keeps the viewer from being sent to a new address too often.
/// </summary>
public static class NavigationLock
{
    /// <summary>
    /// The least time between two changes of the viewer's address, in milliseconds.
    /// </summary>
    public const int MinimumTimeBetweenChange = 250;
}
