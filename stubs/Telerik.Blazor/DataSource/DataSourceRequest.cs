// Stand-in for Telerik UI for Blazor (Telerik.DataSource): the request a data-bound component sends with OnRead, and its descriptors.
namespace Telerik.DataSource
{
    public enum ListSortDirection
    {
        Ascending,
        Descending
    }

    public enum FilterOperator
    {
        IsLessThan,
        IsLessThanOrEqualTo,
        IsEqualTo,
        IsNotEqualTo,
        IsGreaterThanOrEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        IsContainedIn,
        DoesNotContain,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty,
        IsNullOrEmpty,
        IsNotNullOrEmpty
    }

    /// <summary>
    /// Empty here; Telerik's IFilterDescriptor declares CreateFilterExpression, which builds the
    /// LINQ expression that a filter is applied with.
    /// </summary>
    public interface IFilterDescriptor
    {
    }

    public class FilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptor()
        {
        }

        public FilterDescriptor(string member, FilterOperator filterOperator, object filterValue)
        {
            Member = member;
            Operator = filterOperator;
            Value = filterValue;
        }

        public string Member { get; set; }

        public Type MemberType { get; set; }

        public FilterOperator Operator { get; set; }

        public object Value { get; set; }

        public override string ToString() => $"{Member} {Operator} {Value}";
    }

    public class SortDescriptor
    {
        public SortDescriptor()
        {
        }

        public SortDescriptor(string member, ListSortDirection sortDirection)
        {
            Member = member;
            SortDirection = sortDirection;
        }

        public string Member { get; set; }

        public ListSortDirection SortDirection { get; set; }

        public override string ToString() => $"{Member} {SortDirection}";
    }

    /// <summary>
    /// Carries no AggregateFunctions, unlike Telerik's GroupDescriptor, so a group made here asks
    /// for no group aggregates.
    /// </summary>
    public class GroupDescriptor : SortDescriptor
    {
        public Type MemberType { get; set; }
    }

    /// <summary>
    /// Has no Aggregates list, unlike Telerik's request, so a request built here never carries
    /// aggregate functions.
    /// </summary>
    public class DataSourceRequest
    {
        public int Page { get; set; } = 1;

        /// <summary>Rows per page; 0 means all rows (the component does not page).</summary>
        public int PageSize { get; set; }

        public int Skip { get; set; }

        public IList<SortDescriptor> Sorts { get; set; } = new List<SortDescriptor>();

        /// <summary>Not a Telerik name: the project reads the sorts under this name.</summary>
        public IList<SortDescriptor> SortDescriptors => Sorts;

        public IList<IFilterDescriptor> Filters { get; set; } = new List<IFilterDescriptor>();

        public IList<GroupDescriptor> Groups { get; set; } = new List<GroupDescriptor>();

        public override string ToString() =>
            $"Page {Page}, PageSize {PageSize}, Sorts [{string.Join(", ", Sorts)}], Filters [{string.Join(", ", Filters)}], Groups [{string.Join(", ", Groups)}]";
    }
}

namespace Telerik.DataSource.Extensions
{
    public static class StringExtensions
    {
        public static bool HasValue(this string value) => !string.IsNullOrEmpty(value);
    }
}
