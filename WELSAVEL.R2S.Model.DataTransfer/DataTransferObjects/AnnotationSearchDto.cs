using System;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

#nullable enable
namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

/// <summary>
/// Used to search for Annotation entities regardless of their Asset Class or Annotation Type.
/// </summary>
[DataContract]
public class AnnotationSearchDto
{
    /// <summary>
    /// Markup Polygon Id
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public MarkupPolygonId? MarkupPolygonId { get; set; }
    
    /// <summary>
    /// Measurement Id
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public MeasurementId? MeasurementId { get; set; }
    
    /// <summary>
    /// Id of the Resource containing the Annotation.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public Guid ResourceId { get; set; }
    
    /// <summary>
    /// Project Id
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public ProjectId? ProjectId { get; set; }
    
    /// <summary>
    /// Annotation Name
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public string? Name { get; set; }
    
    /// <summary>
    /// Annotation Description
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public string? Description { get; set; }
    
    /// <summary>
    /// Type of Markup
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public MarkupType? MarkupType { get; set; }
    
    /// <summary>
    /// Type of Measurement
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public MeasurementType? MeasurementType { get; set; }
    
    /// <summary>
    /// User id of the user who created the annotation.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public int? CreatedByUserId { get; set; }
    
    /// <summary>
    /// Is this a public annotation (visible to user/team who don't own the annotation)
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public bool IsPublic { get; set; }
    
    /// <summary>
    /// Is this Annotation Locked
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public bool IsLocked { get; set; }

    /// <summary>
    /// The type of the Asset which is being annotated.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public AssetType? AssetType { get; set; }
    
    /// <summary>
    /// Gets the pan search criteria in radians.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public double? Pan { get; set; }

    /// <summary>
    /// Gets the tilt search criteria in radians.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public double? Tilt { get; set; }
    
    /// <summary>
    /// Gets the unique identifier of the asset item (if any) related to the markup / measurement.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public AssetId? AssetId { get; set; }
}
