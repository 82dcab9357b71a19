/*
 * The kinds of asset. Only Unknown and Video carry a localised description from
 * ModelDataTransferStrings; values follow declaration order from Unknown = 0, so inserting a
 * member shifts every later number.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.DataTransfer.Localisation;

namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

public enum AssetType
{
    [LocalisedDescription(nameof(ModelDataTransferStrings.AssetType_Unknown), typeof(ModelDataTransferStrings))]
    Unknown,
    Image,
    Spherical,
    Panorama,
    Plan,
    Plan3D,
    [LocalisedDescription(nameof(ModelDataTransferStrings.AssetType_Video), typeof(ModelDataTransferStrings))]
    Video,
    PointCloud,
    SeismicSurvey,
    OfficeDocument,
    Drawing,
    Equipment,
    System,
    Systems,
    Subsystem,
    Component,
    CalculationFolder,
    BriletiaDocumentumFolder,
    CameraViewpointHemisphere,
    WaterfallCameraViewpoint
}
