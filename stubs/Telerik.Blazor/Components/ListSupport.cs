// Stand-in for Telerik UI for Blazor: what the list components share (popup styles, filtering by typed text, the OnRead request).
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    internal static class ListSupport
    {
        public const string Backdrop = "position:fixed;inset:0;z-index:1050;";

        public const string Popup = "position:absolute;left:0;right:0;top:100%;z-index:1051;max-height:300px;overflow:auto;"
            + "background:var(--bs-body-bg,#fff);color:var(--bs-body-color,#212529);border:1px solid var(--bs-border-color,#dee2e6);border-radius:4px;padding:2px;";

        public const string Item = "padding:4px 8px;cursor:pointer;";

        public const string SelectedItem = Item + "background:var(--bs-primary,#0d6efd);color:#fff;";

        public static FilterOperator ToFilterOperator(StringFilterOperator filterOperator) => filterOperator switch
        {
            StringFilterOperator.Contains => FilterOperator.Contains,
            StringFilterOperator.EndsWith => FilterOperator.EndsWith,
            _ => FilterOperator.StartsWith
        };

        /// <summary>The request for OnRead: all rows, filtered by the typed text on the text field.</summary>
        public static DataSourceRequest Request(string textField, StringFilterOperator filterOperator, string filterText)
        {
            var request = new DataSourceRequest { Page = 1, PageSize = 0 };
            if (!string.IsNullOrEmpty(filterText))
            {
                request.Filters.Add(new FilterDescriptor(textField, ToFilterOperator(filterOperator), filterText) { MemberType = typeof(string) });
            }
            return request;
        }

        public static IEnumerable<T> FilterInMemory<T>(IEnumerable<T> data, string textField, StringFilterOperator filterOperator, string filterText)
        {
            data ??= Enumerable.Empty<T>();
            if (string.IsNullOrEmpty(filterText)) return data;
            var filter = new FilterDescriptor(textField, ToFilterOperator(filterOperator), filterText);
            return data.Where(item => DataQuery.Matches(item, filter));
        }
    }
}
