/*
 * Holds one row of a preset search result: the preset's id, name and description, the creator as a
 * display string and the last modification time.
 */
using System;

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model
{
    public class MetadataFilterSearch
    {
        private readonly IProjectContext context;
        
        private MetadataFilterPresetId metadataFilterPresetId;
        private string name;
        private string description;
        /// <summary>
        /// Stored as a string rather than a user id, unlike the preset's CreatedByUserId.
        /// </summary>
        private string createdByUser;
        private DateTime lastModifiedUtc;

        public MetadataFilterPresetId MetadataFilterPresetId 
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

        public string CreatedByUser 
        { 
            get => createdByUser; 
            set => createdByUser = value; 
        }

        /// <summary>
        /// The setter stores the DateTime as given, whatever its Kind, so the UTC meaning depends
        /// on whoever fills it in.
        /// </summary>
        public DateTime LastModifiedUtc 
        { 
            get => lastModifiedUtc; 
            set => lastModifiedUtc = value; 
        }
    }
}
