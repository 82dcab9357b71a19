using WELSAVEL.R2S.Core.Client.Localisation;

namespace WELSAVEL.R2S.Core.Client.Services;

/// <summary>
/// Updates a browser client: reloading the page fetches the current version from the server.
/// </summary>
public class BrowserRefreshClientUpdateHandler : ClientUpdateHandler
{
    public override string BannerUpdateInstructions => CoreClientStrings.RefreshToUpdate;

    public override string DialogUpdateInstructions => CoreClientStrings.RefreshToUpdate;

    /// <summary>
    /// Not blank, so HasClickable is true and the banner shows a clickable refresh link.
    /// </summary>
    public override string BannerClickableText => CoreClientStrings.ClickHereToRefresh;
}
