using System;
using System.Collections.Generic;

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Components
{
    public partial class Component
    {
        /// <summary>
        /// Injected project context manager.
        /// </summary>
        readonly IProjectContext projectContext;

        /// <summary>
        /// Integer key for this entity.
        /// </summary>
        public ComponentId? ComponentId { get; set; }

        /// <summary>
        /// Resource id (project resource).
        /// </summary>
        public Guid? ResourceId { get; set; }

        /// <summary>
        /// UUID that defines this component's internal hierarchy.
        /// </summary>
        public Guid? Uuid { get; set; }

        /// <summary>
        /// Friendly display name for this component.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Distinguish between various component formats.
        /// </summary>
        public ComponentFormat Format { get; set; }

        /// <summary>
        /// The filename (on disk) that holds this specific component.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Get the local path for the specified component (backed by a zip package).
        /// </summary>
        public virtual string Path
        {
            // The base getter always returns null, so callers must handle a null path.
            get
            {
                // A subclass overrides this getter to supply a real location.
                return null;
            }
        }

        /// <summary>
        /// Internal hierarchy for the component's elements (each should map to a tree node).
        /// </summary>
        public IList<ComponentItem> Items { get; set; }

        /// <summary>
        /// Date / Time this component was uploaded to the system.
        /// </summary>
        public DateTime UploadedUtc { get; set; }


        /// <summary>
        /// Records the ID where the component's bounding box was recorded in our system.
        /// May be null if the component was uploaded but is yet to be processed.
        /// </summary>
        public int? BoundingBoxId { get; set; }
    }
}
