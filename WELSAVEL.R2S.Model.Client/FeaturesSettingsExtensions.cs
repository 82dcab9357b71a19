using WELSAVEL.R2S.Core.Client.FeatureFlags;

namespace WELSAVEL.R2S.Model.Client;

/// <summary>
/// The tag features that can be switched on.
/// </summary>
public record TagsFeatures(bool CanViewNearbyItems);

// Feature flags (configuration section "Features") that only the model client reads.
public static class FeaturesSettingsExtensions
{
    extension(FeaturesSettings featuresSettings)
    {
        // Each read builds a new record from the current flag value, so two reads compare equal by
        // value, not by reference.
        public TagsFeatures Tags => new(featuresSettings.HasFlag("tags-view-nearby-items"));

        public bool IsHotspot360RangeViewerModeEnabled => featuresSettings.HasFlag("hotspot-360-range-viewer-mode");
    }
}
