/*
 * Holds the state of a position search: the chosen position, the matched plan, asset and point
 * cloud, the spherical asset and tag result lists, and the key of the last search. Setting
 * properties raises nothing, so code that changes the position must call the notify method itself.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.PointClouds;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Codify.Common.Validation;

namespace WELSAVEL.R2S.Model.Client.Components.PositionSearch
{
    public class PositionSearchState
    {
        public event EventHandler<EventArgs> OnSearchPositionChanged;

        [MustBeSelected]
        public Vector3D? CurrentPosition { get; set; }
        public PositionSearchModel? PlanItem { get; set; }
        public Asset? PlanAsset { get; set; }
        public PointCloud? PointCloudItem { get; set; }
        /// <summary>
        /// Starts empty rather than null, so readers can enumerate it before any search.
        /// </summary>
        public IList<PositionSearchModel> SphericalAssetItems { get; set; } = new List<PositionSearchModel>();
        public IList<TagPositionSearchModel> TagItems { get; set; } = new List<TagPositionSearchModel>();
        /// <summary>
        /// Nothing in this class sets these three fields; callers must keep them in step with the
        /// search they ran.
        /// </summary>
        public ProjectId? LastSearchProjectId { get; set; }
        public UrlSlug? LastSearchUrlSlug { get; set; }
        public Vector3D? LastSearchPosition { get; set; }
        public bool IsPointSelectionOpen { get; set; }

        public bool HasSearchCriteria() => CurrentPosition.HasValue;

        /// <summary>
        /// With no subscribers, the null-conditional call does nothing.
        /// </summary>
        public void NotifySearchPositionChanged() => OnSearchPositionChanged?.Invoke(this, EventArgs.Empty);
    }
}
