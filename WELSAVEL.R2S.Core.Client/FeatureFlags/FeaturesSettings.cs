/*
 * Feature-flag settings that expose the configured flag names as a string array.
 */
namespace WELSAVEL.R2S.Core.Client.FeatureFlags;

public partial class FeaturesSettings : IFeatureFlags
{
    private Dictionary<string, bool> flagValues;
    private string[] featureFlags;

    public string[] FeatureFlags { get; set; }
}
