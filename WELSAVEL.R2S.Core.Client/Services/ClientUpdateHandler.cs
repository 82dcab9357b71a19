/*
 * Subclasses supply banner and dialog update instructions and banner link text; HasClickable is
 * false when that text is null, empty or whitespace.
 */
namespace WELSAVEL.R2S.Core.Client.Services;

public abstract partial class ClientUpdateHandler
{
    #region Properties

    public abstract string BannerUpdateInstructions { get; }

    public abstract string DialogUpdateInstructions { get; }

    public bool HasClickable => !(string.IsNullOrWhiteSpace(BannerClickableText));

    public abstract string BannerClickableText { get; }

    #endregion
}
