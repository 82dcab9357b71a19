namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

public partial class StringMetadataFilterControl : ComponentBase
{
}
