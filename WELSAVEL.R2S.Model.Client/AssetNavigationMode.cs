/*
 * Names the UI routes that start asset navigation, with None as the zero default.
 */
namespace WELSAVEL.R2S.Model.Client;

public enum AssetNavigationMode
{
    None,
    Hotspot,
    TreeView,
    Url,
    ViewTypeToolbar,
    Markup,
    TagPanel,
    PositionSearch
}
