/*
 * Identifies which search feature raised a dataset search, with None as the zero default.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public enum DatasetSearchEventSenderEnum
{
    None,
    PositionSearch,
    QuickSearch,
    TagSearch,
    AssetClassSearch,
    LayerSearch
}
