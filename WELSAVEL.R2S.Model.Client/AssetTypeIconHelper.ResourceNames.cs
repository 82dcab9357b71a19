using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.Client;

public static partial class AssetTypeIconHelper
{
    /// <summary>
    /// The svg icon (under images/svg-icons) shown for assets of a type.
    /// </summary>
    public static string GetAssetTypeIconResourceName(AssetType assetType) => assetType switch
    {
        AssetType.Image or AssetType.Spherical or AssetType.Panorama
            or AssetType.CameraViewpointHemisphere or AssetType.WaterfallCameraViewpoint => "ic_fluent_image_24_filled",
        AssetType.Plan or AssetType.Plan3D or AssetType.Drawing => "ic_fluent_map_24_filled",
        AssetType.Video => "ic_fluent_video_24_filled",
        AssetType.PointCloud or AssetType.SeismicSurvey => "ic_fluent_cloud_24_filled",
        AssetType.OfficeDocument => "ic_fluent_document_24_filled",
        AssetType.Component or AssetType.Equipment or AssetType.System or AssetType.Systems or AssetType.Subsystem => "ic_fluent_cube_24_filled",
        AssetType.CalculationFolder or AssetType.BriletiaDocumentumFolder => "ic_fluent_folder_24_filled",
        _ => DefaultAssetTypeIconResourceName,
    };
}
