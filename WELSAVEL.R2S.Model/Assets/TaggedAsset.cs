/*
 * An asset tagged within a project, shaped to be shown as a chip. It carries ids linking it to its
 * project, survey, asset class, tag and tag hotspot, along with the pan, tilt or world position
 * used to scale its view. Its URL slug is not stored but read from the project context given to
 * the constructor, so that context must not be null when UrlSlug is read.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Assets;

public partial class TaggedAsset : IAssetChipModel
{
    public TaggedAsset(IProjectContext projectContext)
    {
        this.projectContext = projectContext;
    }

    private readonly IProjectContext projectContext;

    public ProjectId? ProjectId { get; set; }

    /// <summary>
    /// Identifier for the project's parent resource (rather than the asset's), used for public project navigation of linked annotations/chips
    /// </summary>
    public Guid ProjectResourceId { get; set; }

    public string Name { get; set; }

    public int? AnnotationId { get; set; }

    public string AnnotationType { get; set; }

    public string Description { get; set; }

    public virtual AssetId? AssetId { get; set; }

    public Guid ResourceId { get; set; }

    public DateTime? SurveyDate { get; set; }

    public AssetClassId? AssetClassId { get; set; }

    public virtual AssetType? AssetType { get; set; }

    public SurveyId? SurveyId { get; set; }

    public byte[]? RowVersion { get; set; }

    public TagHotspotId? TagHotspotId { get; set; }

    public virtual TaggedAssetType TaggedAssetType { get; set; }

    #region Autoscale Parameters

    public double? Pan { get; set; }

    public double? Tilt { get; set; }

    public Vector3D? Position { get; set; }

    /// <summary>
    /// Only Pan decides this, so an asset with a Pan of 0 counts as spherical, while one with only
    /// Tilt or Position does not.
    /// </summary>
    public bool IsSpherical => Pan.HasValue;

    public virtual UrlSlug UrlSlug => projectContext.UrlSlug;

    #endregion

    public TagId? TagId { get; set; }
}
