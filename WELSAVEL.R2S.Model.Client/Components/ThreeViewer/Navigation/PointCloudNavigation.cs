using System.Collections.Generic;

using WELSAVEL.R2S.R2SViewer.Core.Navigation;

using Microsoft.AspNetCore.Components.Web;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation
{
    /// <summary>
    /// Turns key presses into fly navigation. The first navigation key adds an updateable to the
    /// scene, and Clear takes it away.
    /// </summary>
    public class PointCloudNavigation(ThreeViewer viewer, R2SScene scene)
    {
        readonly ThreeViewer viewer = viewer;
        readonly R2SScene scene = scene;
        FlyNavigationUpdateable navigationUpdateable = new();
        bool isUpdateableActive;
        /// <summary>
        /// Keys are matched exactly as KeyboardEventArgs.Key gives them. The set uses the default
        /// case-sensitive comparer, so "W" is not a navigation key.
        /// </summary>
        HashSet<string> navigationKeys = ["w", "s", "a", "d", "q", "e", "t", "g", "f", "h", "r", "ArrowUp", "ArrowDown", "ArrowLeft", "ArrowRight"];

        public virtual double TargetSpeed { get; set; }

        async void OnKeyDownAsync(KeyboardEventArgs keyboardEventArgs)
        {
            // Disable key navigation when in point cloud clipping mode
            if (viewer.PointCloudViewer?.PointCloudClippingEngine?.IsClippingModeActive ?? false)
            {
                return;
            }

            // A key that is already held is skipped. Key-repeat events therefore neither add it
            // twice nor run the setup below again.
            if (navigationKeys.Contains(keyboardEventArgs.Key) && !navigationUpdateable.PressedKeys.Contains(keyboardEventArgs.Key))
            {
                navigationUpdateable.PressedKeys.Add(keyboardEventArgs.Key);
                // The unfocus, clearing and URL reset run once when navigation starts, not once
                // per key. The flag is set before the awaits, so keys that arrive meanwhile do not
                // add the updateable a second time.
                if (!isUpdateableActive)
                {
                    scene.AddUpdateable(navigationUpdateable); // Add scene Updateable that allows fly navigation
                    isUpdateableActive = true;

                    // Deactivate/Un-focus the spherical image at a click even though fly navigation
                    await viewer.SphericalImageViewer.Unfocus();

                    // Clear possible 3D info balloon/popup and measurement projected on screen
                    await viewer.ViewerMeasurementEngine.ClearProjected();

                    // Clear any potential asset id from the URL when the user clicks on the navigation which is typically when navigating in the 3D view
                    viewer.UrlUpdater.UrlViewState.AssetId = null;
                    viewer.Asset = null;
                }
            }
        }

        /// <summary>
        /// Stops the fly navigation: forgets the pressed keys and removes the navigation from the scene's updates.
        /// </summary>
        public void Clear()
        {
            navigationUpdateable.PressedKeys.Clear();
            if (isUpdateableActive)
            {
                // The scene only schedules the removal, but the flag clears at once. So the next
                // navigation key adds the updateable again.
                scene.ScheduleRemove(navigationUpdateable);
                isUpdateableActive = false;
            }
        }
}
}
