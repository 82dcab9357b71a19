/*
 * Summarizes a project for listing, with its identity, title, group, default asset, thumbnail and
 * last-modified details.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System;

namespace WELSAVEL.R2S.Model
{
    public class ProjectInfo
    {

        public ProjectId ProjectId { get; set; }


        public string Title { get; set; }


        public bool IsLegacyProject { get; set; }

        public Guid ResourceId { get; set; }

        public Core.DataTransfer.Constants.ProjectGroupType ProjectGroup { get; set; }


        public DateTime DateModified { get; set; }

        /// <summary>
        /// Derived on every read by passing DateModified through ToClientTime; it has no setter and
        /// is not stored.
        /// </summary>
        public DateTime DateModifiedLocal => this.DateModified.ToClientTime();


        public string ModifiedByUser { get; set; }
        public AssetId? DefaultAssetId { get; set; }

        public UrlSlug UrlSlug { get; set; }

        /// <summary>
        /// The address of the project's cover image, when it has one.
        /// </summary>
        public string Thumbnail { get; set; }
    }
}
