using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

internal class DataFilterOperatorDetail
{
	public DataFilterOperator Value { get; set; }
	public string Text { get; set; } = null!;
}
