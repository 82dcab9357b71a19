/*
 * Holds an optional 2D plan measurement scale, the plan centre in three axes and the plan origin
 * render position in two axes; every member is always serialized, nulls included.
 */
using System.Runtime.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

[DataContract]
public class AssetPlanDetailsDto
{
    [DataMember]
    public double? MeasurementScale2D { get; set; }
    [DataMember]
    public double? PlanCenterX { get; set; }
    [DataMember]
    public double? PlanCenterY { get; set; }
    [DataMember]
    public double? PlanCenterZ { get; set; }
    [DataMember]
    public double? PlanOriginRenderPositionX { get; set; }
    [DataMember]
    public double? PlanOriginRenderPositionY { get; set; }
}
