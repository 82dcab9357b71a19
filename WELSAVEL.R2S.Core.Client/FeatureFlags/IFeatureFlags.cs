/*
 * Feature flags looked up by name, with two named shortcuts.
 */
namespace WELSAVEL.R2S.Core.Client.FeatureFlags;

public interface IFeatureFlags
{
    bool HasFlag(string flag);

    bool IsAbcExportEnabled { get; }

    bool IsPanoramaArchiveEnabled { get; }
}
