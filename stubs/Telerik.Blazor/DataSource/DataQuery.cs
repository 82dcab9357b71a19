// Stand-in for Telerik UI for Blazor: reads fields by name and filters, sorts and pages in memory for components bound to Data.
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    internal static class DataQuery
    {
        static readonly ConcurrentDictionary<(Type, string), PropertyInfo> properties = new();

        static PropertyInfo Property(Type type, string name) =>
            properties.GetOrAdd((type, name), key => key.Item1.GetProperty(key.Item2, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase));

        public static bool HasField(object item, string field) =>
            item != null && !string.IsNullOrEmpty(field) && Property(item.GetType(), field.Split('.')[0]) != null;

        /// <summary>The value of a (dotted) field of the item; the item itself when there is no field.</summary>
        public static object Get(object item, string field)
        {
            if (string.IsNullOrEmpty(field)) return item;
            foreach (var part in field.Split('.'))
            {
                if (item == null) return null;
                var property = Property(item.GetType(), part);
                if (property == null) return null;
                item = property.GetValue(item);
            }
            return item;
        }

        /// <summary>The type of a (dotted) field of a type; null when it has no such field.</summary>
        public static Type FieldType(Type type, string field)
        {
            foreach (var part in (field ?? string.Empty).Split('.'))
            {
                type = type == null ? null : Property(type, part)?.PropertyType;
            }
            return type;
        }

        /// <summary>A field of a list item; a plain item (string, number, enum) is its own text and value.</summary>
        public static object Field(object item, string field) => item != null && IsSimple(item.GetType()) ? item : Get(item, field);

        public static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid);
        }

        /// <summary>Converts a value read from an item to the component's value type.</summary>
        public static T ConvertTo<T>(object value)
        {
            if (value is T same) return same;
            if (value == null) return default;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum) return (T)Enum.ToObject(target, value);
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        public static object ConvertText(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string)) return text;
            try
            {
                if (type.IsEnum) return Enum.Parse(type, text, true);
                if (type == typeof(Guid)) return Guid.Parse(text);
                return Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
            }
            catch (Exception exception) when (exception is FormatException or InvalidCastException or OverflowException or ArgumentException)
            {
                return null;
            }
        }

        public static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a is string sa && b is string sb) return string.Compare(sa, sb, StringComparison.CurrentCultureIgnoreCase);
            if (a.GetType() != b.GetType() && a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
            {
                try { b = Convert.ChangeType(b, a.GetType(), CultureInfo.InvariantCulture); } catch (Exception) { }
            }
            if (a is IComparable comparable && a.GetType() == b.GetType()) return comparable.CompareTo(b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        public static bool Matches(object item, FilterDescriptor filter)
        {
            var value = Field(item, filter.Member);
            var target = filter.Value;
            string text = value?.ToString() ?? string.Empty, targetText = target?.ToString() ?? string.Empty;
            const StringComparison ignoreCase = StringComparison.CurrentCultureIgnoreCase;
            return filter.Operator switch
            {
                FilterOperator.IsNull => value == null,
                FilterOperator.IsNotNull => value != null,
                FilterOperator.IsEmpty => value is string { Length: 0 },
                FilterOperator.IsNotEmpty => !(value is string { Length: 0 }),
                FilterOperator.IsNullOrEmpty => string.IsNullOrEmpty(value?.ToString()),
                FilterOperator.IsNotNullOrEmpty => !string.IsNullOrEmpty(value?.ToString()),
                FilterOperator.Contains => text.Contains(targetText, ignoreCase),
                FilterOperator.DoesNotContain => !text.Contains(targetText, ignoreCase),
                FilterOperator.StartsWith => text.StartsWith(targetText, ignoreCase),
                FilterOperator.EndsWith => text.EndsWith(targetText, ignoreCase),
                FilterOperator.IsContainedIn => targetText.Contains(text, ignoreCase),
                FilterOperator.IsEqualTo => Compare(value, target) == 0,
                FilterOperator.IsNotEqualTo => Compare(value, target) != 0,
                FilterOperator.IsLessThan => Compare(value, target) < 0,
                FilterOperator.IsLessThanOrEqualTo => Compare(value, target) <= 0,
                FilterOperator.IsGreaterThan => Compare(value, target) > 0,
                FilterOperator.IsGreaterThanOrEqualTo => Compare(value, target) >= 0,
                _ => true
            };
        }

        public static IEnumerable<T> Filter<T>(IEnumerable<T> items, IEnumerable<IFilterDescriptor> filters)
        {
            // Only plain FilterDescriptor entries are applied, each narrowing the result in turn,
            // so all are joined with AND; any other IFilterDescriptor, such as Telerik's
            // CompositeFilterDescriptor, is skipped, whereas Telerik's own data operations apply
            // composite filters with their AND or OR logic.
            foreach (var filter in filters.OfType<FilterDescriptor>())
            {
                var current = filter;
                items = items.Where(item => Matches(item, current));
            }
            return items;
        }

        public static IEnumerable<T> Sort<T>(IEnumerable<T> items, IEnumerable<SortDescriptor> sorts)
        {
            IOrderedEnumerable<T> ordered = null;
            foreach (var sort in sorts)
            {
                var comparer = Comparer<object>.Create(Compare);
                var member = sort.Member;
                Func<T, object> key = item => Get(item, member);
                var descending = sort.SortDirection == ListSortDirection.Descending;
                ordered = ordered == null
                    ? (descending ? items.OrderByDescending(key, comparer) : items.OrderBy(key, comparer))
                    : (descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer));
            }
            return ordered ?? items;
        }

        public static IEnumerable<T> Cast<T>(IEnumerable data) => data?.Cast<T>() ?? Enumerable.Empty<T>();
    }
}
