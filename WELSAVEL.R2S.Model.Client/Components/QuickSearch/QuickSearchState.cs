/*
 * Holds the state of one quick search: the free-text term, the chosen tag datasets, a tag id white
 * list, the paged result items, and the metadata filter descriptors and filters. It also tracks an
 * attached metadata filter preset, along with the serialized descriptor string saved when that
 * preset was assigned and flags for unsaved changes and staleness. Dataset ids are kept as plain
 * ints and wrapped into typed ids only when read. Four events are declared for filter changes,
 * search changes, clearing of metadata filters and saving of a preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using Microsoft.Extensions.DependencyInjection;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch
{
    public partial class QuickSearchState
    {
        private string _quickSearchTerm;
        private int? _metadataFilterPresetIdInt;
        /// <summary>
        /// Starts as an empty list, so TagDatasetIds yields an empty list rather than null unless a
        /// caller assigns null.
        /// </summary>
        private List<int> _tagDatasetIdInts = new List<int>();
        private ISet<TagId> _tagIdWhiteList;
        private OffsetCollection<Tag> _items;
        private ProjectId lastSearchProjectId;
        private IList<TagMetadataFilterDescriptor> _metadataFilterDescriptors;
        private IList<MetadataFilter> _metadataFilters = new List<MetadataFilter>();
        private bool? _withPosition;
        private bool _filtersVisible;
        private MetadataFilterPreset _metadataFilterPreset;
        private string _savedSerializedMetadataFilterPreset;
        private bool _metadataFilterPresetHasChanges;
        private bool _isMetadataFilterPresetOutOfDate;

        internal string QuickSearchTerm { get => this._quickSearchTerm; set => this._quickSearchTerm = value; }
        internal int? MetadataFilterPresetIdInt { get => this._metadataFilterPresetIdInt; set => this._metadataFilterPresetIdInt = value; }

        internal List<int> TagDatasetIdInts { get => this._tagDatasetIdInts; set => this._tagDatasetIdInts = value; }

        internal IList<TagDatasetId> TagDatasetIds
        {
            get
            {
                // Builds a new list of TagDatasetId on every read, so edits to the returned list
                // never reach TagDatasetIdInts. The null-conditional yields null when
                // TagDatasetIdInts is null.
                return this.TagDatasetIdInts?.Select(x => new TagDatasetId(x))?.ToList();
            }
        }

        internal ISet<TagId> TagIdWhiteList { get => this._tagIdWhiteList; set => this._tagIdWhiteList = value; }
        /// <summary>
        /// Items, MetadataFilterDescriptors and MetadataFilters are virtual, so a subclass can
        /// override them.
        /// </summary>
        public virtual OffsetCollection<Tag> Items { get => this._items; set => this._items = value; }
        internal ProjectId LastSearchProjectId { get => this.lastSearchProjectId; set => this.lastSearchProjectId = value; }
        public virtual IList<TagMetadataFilterDescriptor> MetadataFilterDescriptors { get => this._metadataFilterDescriptors; set => this._metadataFilterDescriptors = value; }
        public virtual IList<MetadataFilter> MetadataFilters { get => this._metadataFilters; set => this._metadataFilters = value; }

        internal IEnumerable<MetadataFilter> ActiveMetadataFilters
        {
            get
            {
                // Deferred query: it is re-evaluated on each enumeration, so it reflects IsDirty
                // at that moment. MetadataFilters must not be null when it is enumerated; it
                // starts as an empty list.
                return this.MetadataFilters.Where(x => x.IsDirty);
            }
        }

        public bool? WithPosition { get => this._withPosition; internal set => this._withPosition = value; }

        public bool FiltersVisible { get => this._filtersVisible; set => this._filtersVisible = value; }

        internal MetadataFilterPreset MetadataFilterPreset
        {
            get
            {
                return _metadataFilterPreset;
            }
            private set
            {
                _metadataFilterPreset = value;
                // Snapshots the preset's serialized descriptors at assignment, and the saved
                // string stays even if the preset later changes. Assigning null clears the
                // snapshot, while a non-null preset must have a non-null ArtifactDesc.
                this.SavedSerializedMetadataFilterPreset = value == null ? null : this._metadataFilterPreset.ArtifactDesc.SerializedMetadataFilterDescriptors;
            }
        }

        private string SavedSerializedMetadataFilterPreset { get => this._savedSerializedMetadataFilterPreset; set => this._savedSerializedMetadataFilterPreset = value; }
        public bool HasMetadataFilterPreset { get => this._metadataFilterPreset != null; }
        public bool MetadataFilterPresetHasChanges { get => this._metadataFilterPresetHasChanges; private set => this._metadataFilterPresetHasChanges = value; }
        public bool IsMetadataFilterPresetOutOfDate { get => this._isMetadataFilterPresetOutOfDate; set => this._isMetadataFilterPresetOutOfDate = value; }

        public event EventHandler FiltersChanged;
        public event EventHandler QuickSearchChanged;
        public event EventHandler MetadataFiltersCleared;
        public event EventHandler<MetadataFilterPresetId> PresetSaved;
    }
}
