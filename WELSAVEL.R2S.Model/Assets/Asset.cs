using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using WELSAVEL.R2S.Core;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// Assets may be images or other files that are specific to the project.  They're essentially all of the thumbnails, icons, saved locations, used across a project
    /// </summary>
    public partial class Asset
    {
        /// <summary>
        /// Injected project context manager.
        /// </summary>
        readonly IProjectContext projectContext;

        /// <summary>
        /// Name for this image.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description for this image.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Global asset identifier.
        /// </summary>
        public virtual AssetId? AssetId { get; set; }

        /// <summary>
        /// Internal (database) asset identifier.
        /// </summary>
        public int? AssetIntId { get; set; }

        /// <summary>
        /// Guid for this asset.
        /// </summary>
        public Guid ResourceId { get; set; }

        /// <summary>
        /// Accessor for the current project's Resource ID.
        /// </summary>
        public virtual Guid ProjectResourceId => this.projectContext.ResourceId;

        /// <summary>
        /// Capture date.
        /// </summary>
        public DateTime? Date { get; set; }

        /// <summary>
        /// Scale factor used to determine the 2d position of a Tag in an asset.
        /// </summary>
        public double? MeasurementScale2D { get; set; }

        /// <summary>
        /// Offset applied from the default height calculation to account for camera movement in an asset.
        /// </summary>
        public float? HeightOffset { get; set; }

        /// <summary>
        /// Ask if this asset has been archived.
        /// </summary>
        public bool IsArchived { get; set; }

        /// <summary>
        /// Ask if this asset is an image asset.
        /// </summary>
        public bool IsImageAsset => (this.AssetType == AssetType.Spherical || this.AssetType == AssetType.Image);

        /// <summary>
        /// Ask if this asset is the default asset.
        /// </summary>
        public bool IsDefaultAsset { get; set; }

        /// <summary>
        /// Last asset update date.  Updates after the asset is done processing.
        /// </summary>
        public DateTime? LastUpdatedUtc { get; set; }

        /// <summary>
        /// Optionally associate this image with an Asset Class.
        /// </summary>
        public AssetClassId? AssetClassId { get; set; }

        /// <summary>
        /// Polymorphic resource accessor.
        /// </summary>
        public virtual AssetType AssetType { get; set; }

        /// <summary>
        /// Ask about image type.
        /// </summary>
        public virtual bool IsSpherical => this.AssetType == AssetType.Spherical;

        /// <summary>
        /// Ask about image type.
        /// </summary>
        public bool IsPlan => this.AssetType == AssetType.Plan; 

        /// <summary>
        /// Ask about image type.
        /// </summary>
        public bool IsImage => this.AssetType == AssetType.Image; 


        /// <summary>
        /// Optionally associate this image with a survey.
        /// </summary>
        public SurveyId? SurveyId { get; set; }
        /// <summary> Default pan on the image associated with this specific asset.  Depending on the IsSpherical, the specified values are in either degrees or radians. </summary>
        public double? Pan { get; set; }

        /// <summary> Default tilt on the image associated with this specific asset.  Depending on the IsSpherical, the specified values are in either degrees or radians. </summary>
        public double? Tilt { get; set; }

        /// <summary>
        /// Byte array for the row version.
        /// </summary>
        public byte[] RowVersion { get; set; }


        /// <summary>
        /// Return all hotspots related to this asset.
        /// </summary>
        public async Task<IEnumerable<Hotspot>> GetHotspots(double hotspotRadius = 1.0f)
        {
            // Both queries start before either is awaited, so they run concurrently.
            var hotspot2D = this.Get2DHotspots();

            var hotspot3D = this.Get3DHotspots(hotspotRadius);

            // If either query fails, the await rethrows its exception and no hotspots are
            // returned.
            await Task.WhenAll(hotspot2D, hotspot3D);

            // Both tasks are complete here, so .Result does not block. Union drops duplicates
            // under Hotspot's default equality, so a hotspot found both by pan/tilt and by radius
            // appears once.
            return hotspot2D.Result.Union(hotspot3D.Result);
        }

        /// <summary>
        /// This mirrors GetHotspots for tags. The tag queries need AssetId and throw
        /// InvalidOperationException when it is null.
        /// </summary>
        public async Task<IEnumerable<TagHotspot>> GetTagHotspots(double hotspotRadius = 1.0f)
        {
            var hotspot2D = this.GetTag2DHotspots();

            var hotspot3D = this.GetTag3DHotspots(hotspotRadius);


            await Task.WhenAll(hotspot2D, hotspot3D);

            // Union drops tags that both queries return, under TagHotspot's default equality.
            return hotspot2D.Result.Union(hotspot3D.Result);
        }

        /// <summary>
        /// Get associated project id.
        /// </summary>
        public virtual ProjectId ProjectId => this.projectContext.ProjectId;

        /// <summary>
        /// Saved URL slug.
        /// </summary>
        public virtual UrlSlug UrlSlug => this.projectContext.UrlSlug;
    }
}
