/*
 * Pairs a filter operator with its display text; Operator is a read-only alias that returns the
 * stored Value.
 */
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

internal class DataFilterOperatorDetail
{
	public DataFilterOperatorDetail()
	{
	}

	public DataFilterOperatorDetail(DataFilterOperator value, string text)
	{
		Value = value;
		Text = text;
	}

	public DataFilterOperator Value { get; set; }
	public string Text { get; set; } = null!;
	public DataFilterOperator Operator => Value;
}
