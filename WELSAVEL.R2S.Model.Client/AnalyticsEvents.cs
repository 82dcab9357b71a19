/*
 * Defines the fixed event-name strings used for analytics tracking, and each constant's value is
 * identical to its own name. Most names come in Started, success and Failed sets for a load, save
 * or delete of one kind of item, so an operation can be reported both when it begins and when it
 * ends. Being internal, the constants can only be reached inside this assembly.
 */
namespace WELSAVEL.R2S.Model.Client;

/// <summary>
/// Collects event names declared in code for use in analytics tracking
/// </summary>
internal static class AnalyticsEvents
{
    /// <summary>
    /// Asset lifecycle: load, save and delete each have a Started, a success and a Failed name.
    /// </summary>
    public const string AssetLoadStarted = "AssetLoadStarted";
    public const string AssetLoaded = "AssetLoaded";
    public const string AssetLoadFailed = "AssetLoadFailed";
    public const string AssetSaveStarted = "AssetSaveStarted";
    public const string AssetSaved = "AssetSaved";
    public const string AssetSaveFailed = "AssetSaveFailed";
    public const string AssetDeleteStarted = "AssetDeleteStarted";
    public const string AssetDeleted = "AssetDeleted";
    public const string AssetDeleteFailed = "AssetDeleteFailed";

    /// <summary>
    /// Save events for a project's default asset, kept separate from the per-asset save names
    /// above.
    /// </summary>
    public const string ProjectDefaultAssetSaveStarted = "ProjectDefaultAssetSaveStarted";
    public const string ProjectDefaultAssetSaved = "ProjectDefaultAssetSaved";
    public const string ProjectDefaultAssetSaveFailed = "ProjectDefaultAssetSaveFailed";

    /// <summary>
    /// Project-level events, listed with the success name first, then Failed, then Started.
    /// </summary>
    public const string ProjectSaved = "ProjectSaved";
    public const string ProjectSaveFailed = "ProjectSaveFailed";
    public const string ProjectSaveStarted = "ProjectSaveStarted";
    public const string ProjectLoaded = "ProjectLoaded";
    public const string ProjectLoadFailed = "ProjectLoadFailed";
    public const string ProjectLoadStarted = "ProjectLoadStarted";
    public const string ProjectDeleted = "ProjectDeleted";
    public const string ProjectDeleteFailed = "ProjectDeleteFailed";
    public const string ProjectDeleteStarted = "ProjectDeleteStarted";

    /// <summary>
    /// Cover image events exist only for save and load; this class has no delete names for them.
    /// </summary>
    public const string ProjectCoverImageSaved = "ProjectCoverImageSaved";
    public const string ProjectCoverImageSaveFailed = "ProjectCoverImageSaveFailed";
    public const string ProjectCoverImageSaveStarted = "ProjectCoverImageSaveStarted";
    public const string ProjectCoverImageLoaded = "ProjectCoverImageLoaded";
    public const string ProjectCoverImageLoadFailed = "ProjectCoverImageLoadFailed";
    public const string ProjectCoverImageLoadStarted = "ProjectCoverImageLoadStarted";

    /// <summary>
    /// Tag datasets and individual tags each get a full load, save and delete set.
    /// </summary>
    public const string TagDatasetSaved = "TagDatasetSaved";
    public const string TagDatasetSaveFailed = "TagDatasetSaveFailed";
    public const string TagDatasetSaveStarted = "TagDatasetSaveStarted";
    public const string TagDatasetLoaded = "TagDatasetLoaded";
    public const string TagDatasetLoadFailed = "TagDatasetLoadFailed";
    public const string TagDatasetLoadStarted = "TagDatasetLoadStarted";
    public const string TagDatasetDeleted = "TagDatasetDeleted";
    public const string TagDatasetDeleteFailed = "TagDatasetDeleteFailed";
    public const string TagDatasetDeleteStarted = "TagDatasetDeleteStarted";

    public const string TagSaved = "TagSaved";
    public const string TagSaveFailed = "TagSaveFailed";
    public const string TagSaveStarted = "TagSaveStarted";
    public const string TagLoaded = "TagLoaded";
    public const string TagLoadFailed = "TagLoadFailed";
    public const string TagLoadStarted = "TagLoadStarted";
    public const string TagDeleted = "TagDeleted";
    public const string TagDeleteFailed = "TagDeleteFailed";
    public const string TagDeleteStarted = "TagDeleteStarted";

    /// <summary>
    /// Measurements end in Cancelled or Completed instead of Failed, and DataCopied has no matching
    /// pair.
    /// </summary>
    public const string MeasurementStarted = "MeasurementStarted";
    public const string MeasurementCancelled = "MeasurementCancelled";
    public const string MeasurementCompleted = "MeasurementCompleted";
    public const string DataCopied = "DataCopied";

    /// <summary>
    /// Single events with no Started or Failed counterpart; the spelling Focussed is part of the
    /// emitted value.
    /// </summary>
    public const string AssetNavigation = "AssetNavigation";

    public const string AssetFocussed = "AssetFocussed";
}
