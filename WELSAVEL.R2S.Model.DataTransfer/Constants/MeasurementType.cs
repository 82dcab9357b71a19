/*
 * Kinds of measurement; Point through TagPosition carry localised descriptions. The upper-case
 * members and Linear are aliases sharing values, so Enum.ToString on such a value may return
 * either name.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.DataTransfer.Localisation;

namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum MeasurementType
{
    None,
    [LocalisedDescription(nameof(ModelDataTransferStrings.MeasurementType_Point), typeof(ModelDataTransferStrings))]
    Point,
    [LocalisedDescription(nameof(ModelDataTransferStrings.MeasurementType_Line), typeof(ModelDataTransferStrings))]
    Line,
    [LocalisedDescription(nameof(ModelDataTransferStrings.MeasurementType_Area), typeof(ModelDataTransferStrings))]
    Area,
    [LocalisedDescription(nameof(ModelDataTransferStrings.MeasurementType_TagPosition), typeof(ModelDataTransferStrings))]
    TagPosition,
    PointGroup,
    PointPosition,
    Annotation,

    // Names used by older screens for the same measurements.
    Linear = Line,
    NONE = None,
    /// <summary>
    /// POINT_CLOUD is an alias of Point, not a separate kind.
    /// </summary>
    POINT_CLOUD = Point,
    LINE = Line,
    AREA = Area
}
