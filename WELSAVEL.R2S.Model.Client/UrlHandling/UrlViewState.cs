/*
 * Extends the base view state with an optional asset id.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.UrlHandling;

public partial class UrlViewState : ViewState
{
    public AssetId? AssetId { get; set; }
}
