using System.Collections.Generic;
using System.Threading.Tasks;

using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Assets
{
    public partial class Asset
    {
        /// <summary>
        /// All hotspot and tag queries go through this project context. The tag queries also read
        /// AssetId!.Value and throw InvalidOperationException when AssetId is null.
        /// </summary>
        public Asset(IProjectContext projectContext)
        {
            this.projectContext = projectContext;
        }

        /// <summary>
        /// Hotspots placed on this asset by pan and tilt.
        /// </summary>
        public Task<IEnumerable<Hotspot>> Get2DHotspots() => this.projectContext.Hotspots.Get2DForAsset(this);

        /// <summary>
        /// Hotspots of the assets within the given radius of this asset's position.
        /// </summary>
        public Task<IEnumerable<Hotspot>> Get3DHotspots(double hotspotRadius) => this.projectContext.Hotspots.Get3DForAsset(this, hotspotRadius);

        /// <summary>
        /// Tags placed on this asset by pan and tilt.
        /// </summary>
        public Task<IEnumerable<TagHotspot>> GetTag2DHotspots() => this.projectContext.Tags.Get2DTagsForAsset(ProjectId, AssetId!.Value);

        /// <summary>
        /// Tags positioned within the given radius of this asset's position.
        /// </summary>
        public Task<IEnumerable<TagHotspot>> GetTag3DHotspots(double hotspotRadius) => this.projectContext.Tags.GetTagsForAsset(ProjectId, AssetId!.Value, hotspotRadius);
    }
}
