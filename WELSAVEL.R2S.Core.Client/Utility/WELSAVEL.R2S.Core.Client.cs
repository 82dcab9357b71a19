/*
 * Fluent extension methods that rewrite the sort, group and filter state in a Telerik grid state
 * event, an event-argument type for client version status, and partial Blazor component classes
 * for the help menu and main layout. Each grid helper changes args.GridState in place and returns
 * the same args, so calls can be chained. The OrderBy, GroupBy and FilterBy forms replace their
 * descriptor list, while the Then forms append to it, so the order of calls sets priority.
 * MainLayout builds its layout content by hand with a RenderTreeBuilder.
 */
namespace WELSAVEL.R2S.Core.Client.Utility
{
    public static class TelerikGridHelpers
    {

        public static Telerik.Blazor.Components.GridStateEventArgs<T> OrderBy<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column)
        {
            return OrderBy(args, column, Telerik.DataSource.ListSortDirection.Ascending);
        }
        public static Telerik.Blazor.Components.GridStateEventArgs<T> OrderByDescending<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column)
        {
            return OrderBy(args, column, Telerik.DataSource.ListSortDirection.Descending);
        }
        /// <summary>
        /// Replaces any earlier sort with a new one-item list. For example, OrderBy("Name") after a
        /// prior sort on "Date" leaves only Name ascending.
        /// </summary>
        private static Telerik.Blazor.Components.GridStateEventArgs<T> OrderBy<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column, Telerik.DataSource.ListSortDirection direction)
        {
            args.GridState.SortDescriptors = new System.Collections.Generic.List<Telerik.DataSource.SortDescriptor>
            {
                new Telerik.DataSource.SortDescriptor(column, direction)
            };
            return args;
        }
        public static Telerik.Blazor.Components.GridStateEventArgs<T> ThenOrderBy<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column)
        {
            return ThenOrderBy(args, column, Telerik.DataSource.ListSortDirection.Ascending);
        }
        public static Telerik.Blazor.Components.GridStateEventArgs<T> ThenOrderByDescending<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column)
        {
            return ThenOrderBy(args, column, Telerik.DataSource.ListSortDirection.Descending);
        }
        /// <summary>
        /// Appends rather than replaces, so each call adds a lower-priority sort. For example,
        /// OrderBy("A").ThenOrderByDescending("B") sorts by A ascending, then by B descending.
        /// SortDescriptors must already hold a list, and calling OrderBy first ensures this.
        /// </summary>
        private static Telerik.Blazor.Components.GridStateEventArgs<T> ThenOrderBy<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column, Telerik.DataSource.ListSortDirection direction)
        {
            args.GridState.SortDescriptors.Add(new Telerik.DataSource.SortDescriptor(column, direction));
            return args;
        }
        public static Telerik.Blazor.Components.GridStateEventArgs<T> GroupBy<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column, System.Type memberType)
        {
            // MemberType is given alongside the column name, so grouping can describe the member's
            // type without reading it from T.
            args.GridState.GroupDescriptors = new System.Collections.Generic.List<Telerik.DataSource.GroupDescriptor>
            {
                new Telerik.DataSource.GroupDescriptor { Member = column, MemberType = memberType }
            };
            return args;
        }
        /// <summary>
        /// A call with only column and memberType binds to the earlier overload, because C# prefers
        /// the candidate that needs no default values. This overload is chosen only when collapsed
        /// is passed.
        /// </summary>
        public static Telerik.Blazor.Components.GridStateEventArgs<T> GroupBy<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column, System.Type memberType, bool collapsed = false)
        {
            args.GridState.GroupDescriptors = new System.Collections.Generic.List<Telerik.DataSource.GroupDescriptor>
            {
                new Telerik.DataSource.GroupDescriptor { Member = column, MemberType = memberType }
            };
            if (collapsed)
            {
                // Marks group indexes 0 to 8 as collapsed, so only the first nine groups start
                // collapsed and any later groups stay expanded.
                args.GridState.CollapsedGroups = new System.Collections.Generic.List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
            }
            return args;
        }
        public static Telerik.Blazor.Components.GridStateEventArgs<T> ThenGroupBy<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column, System.Type memberType)
        {
            // Adds a nested grouping level under the existing ones. GroupDescriptors must already
            // hold a list, for example one set by GroupBy.
            args.GridState.GroupDescriptors.Add(new Telerik.DataSource.GroupDescriptor { Member = column, MemberType = memberType });
            return args;
        }
        public static Telerik.Blazor.Components.GridStateEventArgs<T> FilterBy<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column, Telerik.DataSource.FilterOperator filterOperator, object value)
        {
            // Replaces all existing filters with this single column, operator and value condition.
            args.GridState.FilterDescriptors = new System.Collections.Generic.List<Telerik.DataSource.IFilterDescriptor>
            {
                new Telerik.DataSource.FilterDescriptor(column, filterOperator, value)
            };
            return args;
        }
        public static Telerik.Blazor.Components.GridStateEventArgs<T> ThenFilterBy<T>(this Telerik.Blazor.Components.GridStateEventArgs<T> args, string column, Telerik.DataSource.FilterOperator filterOperator, object value)
        {
            // Adds another condition to the current filter list. FilterDescriptors must already
            // hold a list, for example one set by FilterBy.
            args.GridState.FilterDescriptors.Add(new Telerik.DataSource.FilterDescriptor(column, filterOperator, value));
            return args;
        }
    }
}

namespace WELSAVEL.R2S.Core.Client.Utility
{
    /// <summary>
    /// Carries the reported client version status together with the lowest client version that the
    /// status refers to.
    /// </summary>
    public class VersionStatusChangedEventArgs
    {
        public WELSAVEL.R2S.Core.DataTransfer.Constants.ClientVersionStatus Status { get; set; }
        public System.Version MinimumClientVersion { get; set; }
    }
}
namespace WELSAVEL.R2S.Core.Client.Shared
{
    public partial class HelpNavMenu : Microsoft.AspNetCore.Components.ComponentBase
    {

        [Microsoft.AspNetCore.Components.Inject]
        protected WELSAVEL.R2S.Core.Client.Contexts.SecurityContext Security { get; set; }

        [Microsoft.AspNetCore.Components.Inject]
        protected WELSAVEL.R2S.Core.Client.Contexts.SignOutManager SignOutManager { get; set; }

        /// <summary>
        /// Set by the parent component in markup. It is not injected like the services above.
        /// </summary>
        [Microsoft.AspNetCore.Components.Parameter]
        public bool HasDefaultMenuOptions { get; set; }

        [Microsoft.AspNetCore.Components.Inject]
        private Microsoft.Extensions.Localization.IStringLocalizer<WELSAVEL.R2S.Core.Client.Localisation.CoreClientStrings> Loc { get; set; }
    }
}
namespace WELSAVEL.R2S.Core.Client.Shared
{
    public partial class MainLayout : Microsoft.AspNetCore.Components.LayoutComponentBase
    {

        [Microsoft.AspNetCore.Components.Inject]
        protected WELSAVEL.R2S.Core.Client.Contexts.SecurityContext Security { get; set; }

        [Microsoft.AspNetCore.Components.Inject]
        protected Microsoft.AspNetCore.Components.NavigationManager NavigationManager { get; set; }

        [Microsoft.AspNetCore.Components.Inject]
        public WELSAVEL.R2S.Core.Client.Services.ILayoutComponents LayoutComponents { get; set; }

        /// <summary>
        /// The fragments that RenderLayoutContent emits between the cascading notification and the
        /// toast host.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Microsoft.AspNetCore.Components.RenderFragment> Components { get; }
        public Notification Notification { get; set; }

        [Microsoft.AspNetCore.Components.Inject]
        private Microsoft.Extensions.Localization.IStringLocalizer<WELSAVEL.R2S.Core.Client.Localisation.CoreClientStrings> Loc { get; set; }

        /// <summary>
        /// Fixed sequence numbers let Blazor's diffing match frames between renders, so each call
        /// keeps its own literal number rather than a computed one.
        /// </summary>
        private void RenderLayoutContent(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            builder.OpenComponent<WELSAVEL.R2S.Core.Client.Components.LoadingOverlay>(2);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n    ");
            builder.OpenComponent<WELSAVEL.R2S.Core.Client.Pendo.PendoAnalytics>(4);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n\r\n    ");
            builder.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<Notification>>(6);
            // IsFixed tells Blazor not to watch Value for changes. Descendants get the
            // Notification once and are not re-rendered when it changes.
            builder.AddComponentParameter(7, "IsFixed", true);
            builder.AddComponentParameter(8, "Value", Notification);
            builder.AddComponentParameter(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)RenderNotificationContent);
            builder.CloseComponent();
            // Every fragment shares sequence 14, which is how Blazor expects content emitted in a
            // loop.
            foreach (var component in Components)
            {
                builder.AddContent(14, component);
            }
            builder.OpenComponent<Telerik.Blazor.Components.TelerikNotification>(15);
            builder.AddComponentParameter(16, "HorizontalPosition", Telerik.Blazor.Components.NotificationHorizontalPosition.Right);
            builder.AddComponentParameter(17, "VerticalPosition", Telerik.Blazor.Components.NotificationVerticalPosition.Bottom);
            // CaptureNotificationReference receives the TelerikNotification instance after it
            // renders, which allows code to show toasts at the bottom right.
            builder.AddComponentReferenceCapture(18, CaptureNotificationReference);
            builder.CloseComponent();
            builder.AddMarkupContent(19, "\r\n\r\n    ");
            builder.OpenComponent<WELSAVEL.R2S.Core.Client.Components.ClientVersionStatusBanner>(20);
            builder.CloseComponent();
        }
    }
}
