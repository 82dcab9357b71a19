/*
 * Works out which kinds of filter are in force from the state's own sets and parameters, and holds
 * the clipping and hotspot-range settings. A null set counts as empty, because "?.Count > 0" is
 * false when the set is null.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial interface IDatasetState
{
    bool IsLayerFilterApplied => LayerVisibility?.Any(layer => !layer.IsVisible) == true;

    bool IsCameraPositionFilterApplied => TagFilterPosition.HasValue;

    bool IsAssetFilterApplied => DisabledAssetClasses?.Count > 0 || DisabledSurveys?.Count > 0;

    /// <summary>
    /// Hiding a task dataset counts as a filter only when the hidden set differs from the default
    /// hidden set. A null default compares as empty, and a null hidden set means no filter.
    /// </summary>
    bool IsResponsibilityFilterApplied =>
        DisabledTaskDatasets is { } disabled && !disabled.SetEquals(DefaultDisabledTaskDatasets ?? new HashSet<TagDatasetId>());

    bool IsTagFilterApplied =>
        TagIdWhiteList?.Count > 0
        || !string.IsNullOrEmpty(TagFilterParameters?.SearchTerm)
        || TagFilterParameters?.TagMetadataFilterDescriptors?.Count > 0
        || (DisabledTagDatasets is { } disabled && !disabled.SetEquals(DefaultDisabledTagDatasets ?? new HashSet<TagDatasetId>()));

    /// <summary>
    /// Whether the point clouds are clipped.
    /// </summary>
    bool IsClippingEnabled { get; set; }

    /// <summary>
    /// Whether the viewer shows only what lies within <see cref="HotspotRange"/>.
    /// </summary>
    bool IsHotspotRangeVisible { get; set; }

    double? HotspotRange { get; set; }

    CommonVisualSettings CommonVisualSettings { get; }
}
