namespace WELSAVEL.R2S.Core.Client.FeatureFlags;

public partial class FeaturesSettings
{
    public bool IsAbcExportEnabled => HasFlag("abc-export");

    public bool IsPanoramaArchiveEnabled => HasFlag("panorama-archive");

    /// <summary>
    /// Gets whether the flag is listed in <see cref="FeatureFlags"/> (the configuration section "Features"), ignoring case.
    /// </summary>
    public bool HasFlag(string flag)
    {
        // Rebuilds the lookup only when a different array is assigned; edits made inside the same
        // array are not seen.
        if (flagValues == null || !ReferenceEquals(featureFlags, FeatureFlags))
        {
            featureFlags = FeatureFlags;
            // Names that differ only by case are merged first, because ToDictionary throws on
            // duplicate keys.
            flagValues = (FeatureFlags ?? []).Distinct(StringComparer.OrdinalIgnoreCase).ToDictionary(f => f, _ => true, StringComparer.OrdinalIgnoreCase);
        }

        return flagValues.TryGetValue(flag, out var value) && value;
    }
}
