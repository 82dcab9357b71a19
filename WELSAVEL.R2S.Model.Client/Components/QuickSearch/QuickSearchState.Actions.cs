using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch
{
    public partial class QuickSearchState
    {
        /// <summary>
        /// Gets the ids of the datasets the search is limited to.
        /// </summary>
        public IList<TagDatasetId> CheckedDatasets => TagDatasetIds ?? new List<TagDatasetId>();

        /// <summary>
        /// Gets whether there is anything to search with: a term or a metadata filter.
        /// </summary>
        public bool IsValid => HasSearchCriteria();

        /// <summary>
        /// A term of only whitespace counts as no term, so a search needs real text or at least one
        /// active metadata filter.
        /// </summary>
        public bool HasSearchCriteria() => !string.IsNullOrWhiteSpace(QuickSearchTerm) || AnyMetadataFilterActive();

        /// <summary>
        /// Only filters marked IsDirty count, so filters that are listed but untouched do not make
        /// the search valid.
        /// </summary>
        public bool AnyMetadataFilterActive() => ActiveMetadataFilters.Any();

        /// <summary>
        /// The private setter also stores the preset's serialized descriptors as the saved copy, so
        /// both change flags start false for the new preset. Passing null clears the saved copy
        /// too.
        /// </summary>
        public void SetMetadataFilterPreset(MetadataFilterPreset? metadataFilterPreset)
        {
            MetadataFilterPreset = metadataFilterPreset;
            MetadataFilterPresetIdInt = metadataFilterPreset?.MetadataFilterPresetId?.Value;
            MetadataFilterPresetHasChanges = false;
            IsMetadataFilterPresetOutOfDate = false;
        }

        public void ClearMetadataFilterPreset() => SetMetadataFilterPreset(null);

        public void ClearMetadataFilters(bool notify)
        {
            // The list is replaced, not emptied, so anyone holding the old list keeps its filters.
            MetadataFilters = new List<MetadataFilter>();
            // With notify false the filters are dropped without raising MetadataFiltersCleared.
            if (notify)
            {
                MetadataFiltersCleared?.Invoke(this, EventArgs.Empty);
            }
        }

        public void OnPresetSaved(MetadataFilterPresetId metadataFilterPresetId) => PresetSaved?.Invoke(this, metadataFilterPresetId);

        public void OnQuickSearchChanged() => QuickSearchChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Tells the search that a filter has changed; the preset shown takes the filters and has changes when they differ from the saved ones.
        /// </summary>
        public void OnFiltersChanged()
        {
            if (MetadataFilterPreset is not null)
            {
                // ToList takes a snapshot, so the preset does not keep a live query over
                // MetadataFilters.
                MetadataFilterPreset.MetadataFilters = ActiveMetadataFilters.ToList();
                MetadataFilterPreset.TagDatasetIds = TagDatasetIds;
                MetadataFilterPreset.WithPosition = WithPosition;
                // Compares against the serialized copy taken when the preset was set, so returning
                // to the saved values turns the flag off again.
                MetadataFilterPresetHasChanges = MetadataFilterPreset.ArtifactDesc.SerializedMetadataFilterDescriptors != SavedSerializedMetadataFilterPreset;
            }

            // Raised whether or not a preset is selected.
            FiltersChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
