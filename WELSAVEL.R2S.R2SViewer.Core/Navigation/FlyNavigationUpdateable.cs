using System.Collections.Generic;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;

namespace WELSAVEL.R2S.R2SViewer.Core.Navigation;

/// <summary>
/// A class that updates a view using items in a <see cref="FlyNavigationController"/>. 
/// </summary>
public partial class FlyNavigationUpdateable : IUpdateable
{
    /// <summary>
    /// Uses the default string comparison, so "W" does not match "w".
    /// </summary>
    private readonly HashSet<string> pressedKeys = [];

    /// <summary>
    /// The keys that are currently depressed. It is up to the
    /// client to maintain this list (e.g., using keyboard events).
    /// </summary>
    public HashSet<string> PressedKeys => pressedKeys;

    /// <summary>
    /// The target speed for the view in terms of tags per second.
    /// </summary>
    public double TargetSpeed { get; set; }
}
