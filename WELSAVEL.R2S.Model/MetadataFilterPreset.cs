/*
 * Holds a saved metadata filter preset: a name and description, its creator and project, the list
 * of filters, an optional position setting and the tag datasets it applies to. It carries no
 * data-contract attributes. Its setters only store values, and they keep list references as given
 * rather than copying them, so later edits to a caller's list show through the preset.
 */
using System;
using System.Collections.Generic;

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;

namespace WELSAVEL.R2S.Model
{
    public partial class MetadataFilterPreset
    {
        private readonly IProjectContext context;

        private MetadataFilterPresetId? metadataFilterPresetId;

        private string name;
        private string description;

        private UserId createdByUserId;
        /// <summary>
        /// Stored directly on the preset rather than read from the context, unlike ProjectId on the
        /// markup and measurement models.
        /// </summary>
        private ProjectId projectId;
        private IList<MetadataFilter> metadataFilters;
        private bool? withPosition;
        private IList<TagDatasetId> tagDatasetIds;

        private Guid? resourceId;

        public MetadataFilterPresetId? MetadataFilterPresetId 
        { 
            get => metadataFilterPresetId; 
            set => metadataFilterPresetId = value; 
        }

        public string Name 
        { 
            get => name; 
            set => name = value; 
        }

        public string Description 
        { 
            get => description; 
            set => description = value; 
        }

        public UserId CreatedByUserId 
        { 
            get => createdByUserId; 
            set => createdByUserId = value; 
        }

        public ProjectId ProjectId 
        { 
            get => projectId; 
            set => projectId = value; 
        }

        public IList<MetadataFilter> MetadataFilters 
        { 
            get => metadataFilters; 
            set => metadataFilters = value; 
        }

        /// <summary>
        /// This has three states. Null is distinct from false, so code reading it has to handle the
        /// unset case on its own.
        /// </summary>
        public bool? WithPosition
        {
            get => withPosition;
            set => withPosition = value;
        }

        public IList<TagDatasetId> TagDatasetIds
        {
            get => tagDatasetIds;
            set => tagDatasetIds = value;
        }

        /// <summary>
        /// Nullable here, whereas the markup and measurement models use a non-nullable Guid.
        /// </summary>
        public Guid? ResourceId
        {
            get => resourceId;
            set => resourceId = value;
        }
    }
}
