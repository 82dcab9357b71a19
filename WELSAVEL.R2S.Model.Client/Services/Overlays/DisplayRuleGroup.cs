namespace WELSAVEL.R2S.Model.Client.Services.Overlays;

/// <summary>
/// The groups of the viewer's overlay (display rule) items.
/// </summary>
public enum DisplayRuleGroup
{
    /// <summary>
    /// AssetGroup is the enum's zero value, which an unset field takes.
    /// </summary>
    AssetGroup,
}
