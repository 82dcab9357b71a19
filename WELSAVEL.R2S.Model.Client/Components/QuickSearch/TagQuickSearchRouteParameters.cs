namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

/// <summary>
/// The quick-search settings a page route carries.
/// </summary>
public class TagQuickSearchRouteParameters
{
}
