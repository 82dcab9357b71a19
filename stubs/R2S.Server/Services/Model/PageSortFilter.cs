// Stand-in for the R2S backend: applies the paging, sorting and filtering that a client grid sends as
// PageSortFilterParameters to items in memory. Member names are those of the client's [DataFilterMember] attributes;
// each service says what value an item has for a member.
using System.Globalization;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;

namespace R2S.Server.Services.Model;

public static class PageSortFilter
{
    /// <summary>
    /// Filters and sorts the items, and takes the page asked for (all of them when the page size is 0).
    /// </summary>
    public static PagedCollectionResponse<TResult> Apply<T, TResult>(
        IEnumerable<T> items, PageSortFilterParameters parameters, Func<T, string, object> member, Func<T, TResult> select)
    {
        List<T> filtered = items.Where(item => Matches(item, parameters?.FilterDescriptors, FilterLogicalOperator.And, member)).ToList();

        IEnumerable<T> sorted = filtered;
        IOrderedEnumerable<T> ordered = null;
        foreach (DataSortDescriptor sort in parameters?.SortDescriptors ?? [])
        {
            Func<T, object> key = item => member(item, sort.Member);
            bool descending = sort.SortOrder == DataSortOrder.Descending;
            ordered = ordered == null
                ? (descending ? filtered.OrderByDescending(key, ValueComparer.Instance) : filtered.OrderBy(key, ValueComparer.Instance))
                : (descending ? ordered.ThenByDescending(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance));
        }
        sorted = ordered ?? sorted;

        int page = Math.Max(parameters?.Page ?? 1, 1);
        int pageSize = parameters?.PageSize ?? 0;
        IEnumerable<T> paged = pageSize > 0 ? sorted.Skip((page - 1) * pageSize).Take(pageSize) : sorted;

        return new PagedCollectionResponse<TResult>(paged.Select(select).ToList(), page, pageSize > 0 ? pageSize : filtered.Count, filtered.Count);
    }

    private static bool Matches<T>(T item, IList<DataFilterDescriptorBase> filters, FilterLogicalOperator logicalOperator, Func<T, string, object> member)
    {
        if (filters == null || filters.Count == 0)
            return true;

        IEnumerable<bool> results = filters.Select(filter => filter switch
        {
            DataFilterDescriptor descriptor => Compare(member(item, descriptor.Member), descriptor.Operator, descriptor.Value, null),
            CompositeDataFilterDescriptor composite => Matches(item, composite.FilterDescriptors, composite.LogicalOperator, member),
            _ => true,
        });
        return logicalOperator == FilterLogicalOperator.Or ? results.Any(result => result) : results.All(result => result);
    }

    /// <summary>
    /// Tests a value against a filter operator and its operand(s), as text, numbers, dates or lists.
    /// </summary>
    public static bool Compare(object value, DataFilterOperator filterOperator, object operand, object operand2)
    {
        string text = ToText(value);
        string operandText = ToText(operand);
        switch (filterOperator)
        {
            case DataFilterOperator.NotSet:
                return true;
            case DataFilterOperator.IsNull:
                return value == null;
            case DataFilterOperator.IsNotNull:
                return value != null;
            case DataFilterOperator.IsEmpty:
            case DataFilterOperator.IsNullOrEmpty:
                return string.IsNullOrEmpty(text);
            case DataFilterOperator.IsNotEmpty:
            case DataFilterOperator.IsNotNullOrEmpty:
                return !string.IsNullOrEmpty(text);
            case DataFilterOperator.Contains:
                return text != null && text.Contains(operandText ?? string.Empty, StringComparison.OrdinalIgnoreCase);
            case DataFilterOperator.DoesNotContain:
                return text == null || !text.Contains(operandText ?? string.Empty, StringComparison.OrdinalIgnoreCase);
            case DataFilterOperator.StartsWith:
                return text != null && text.StartsWith(operandText ?? string.Empty, StringComparison.OrdinalIgnoreCase);
            case DataFilterOperator.EndsWith:
                return text != null && text.EndsWith(operandText ?? string.Empty, StringComparison.OrdinalIgnoreCase);
            case DataFilterOperator.IsContainedIn:
                return text != null && operandText != null && operandText.Contains(text, StringComparison.OrdinalIgnoreCase);
            case DataFilterOperator.IsEqualTo:
                return ValueComparer.Instance.Compare(value, operand) == 0;
            case DataFilterOperator.IsNotEqualTo:
                return ValueComparer.Instance.Compare(value, operand) != 0;
            case DataFilterOperator.IsGreaterThan:
                return value != null && ValueComparer.Instance.Compare(value, operand) > 0;
            case DataFilterOperator.IsGreaterThanOrEqualTo:
                return value != null && ValueComparer.Instance.Compare(value, operand) >= 0;
            case DataFilterOperator.IsLessThan:
                return value != null && ValueComparer.Instance.Compare(value, operand) < 0;
            case DataFilterOperator.IsLessThanOrEqualTo:
                return value != null && ValueComparer.Instance.Compare(value, operand) <= 0;
            case DataFilterOperator.IsBetween:
                return value != null
                    && (operand == null || ValueComparer.Instance.Compare(value, operand) >= 0)
                    && (operand2 == null || ValueComparer.Instance.Compare(value, operand2) <= 0);
            case DataFilterOperator.HasOneOf:
                return ToSet(operand).Overlaps(ToSet(value));
            case DataFilterOperator.HasAllOf:
                return ToSet(operand).IsSubsetOf(ToSet(value));
            default:
                return true;
        }
    }

    private static HashSet<string> ToSet(object value)
    {
        return value is System.Collections.IEnumerable items and not string
            ? items.Cast<object>().Select(ToText).ToHashSet(StringComparer.OrdinalIgnoreCase)
            : new HashSet<string>([ToText(value)], StringComparer.OrdinalIgnoreCase);
    }

    private static string ToText(object value)
    {
        return value switch
        {
            null => null,
            DateTime dateTime => dateTime.ToString("O", CultureInfo.InvariantCulture),
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };
    }

    /// <summary>
    /// Orders values as numbers when both are numbers, as dates when both are dates, else as text; nulls first.
    /// </summary>
    private sealed class ValueComparer : IComparer<object>
    {
        public static readonly ValueComparer Instance = new();

        public int Compare(object x, object y)
        {
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;
            if (TryNumber(x, out double a) && TryNumber(y, out double b))
                return a.CompareTo(b);
            if (TryDate(x, out DateTime c) && TryDate(y, out DateTime d))
                return c.CompareTo(d);
            return string.Compare(ToText(x), ToText(y), StringComparison.OrdinalIgnoreCase);
        }

        private static bool TryNumber(object value, out double number)
        {
            switch (value)
            {
                case int or long or short or double or float or decimal:
                    number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    return true;
                case string text:
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                default:
                    number = 0;
                    return false;
            }
        }

        private static bool TryDate(object value, out DateTime date)
        {
            switch (value)
            {
                case DateTime dateTime:
                    date = dateTime;
                    return true;
                case string text:
                    return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date);
                default:
                    date = default;
                    return false;
            }
        }
    }
}
