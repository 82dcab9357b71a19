// Stand-in for Telerik UI for Blazor: the event arguments and models the components hand to the project.
using System.Collections;
using Telerik.DataSource;

namespace Telerik.Blazor.Components
{
    /// <summary>What an OnRead handler gets: the request, and where it puts the rows and their total.</summary>
    public class ReadEventArgs
    {
        public ReadEventArgs()
        {
        }

        public ReadEventArgs(DataSourceRequest request)
        {
            Request = request;
        }

        public DataSourceRequest Request { get; set; } = new DataSourceRequest();

        public IEnumerable Data { get; set; }

        public int Total { get; set; }
    }

    public class GridReadEventArgs : ReadEventArgs
    {
        public GridReadEventArgs()
        {
        }

        public GridReadEventArgs(DataSourceRequest request) : base(request)
        {
        }
    }

    public class DropDownListReadEventArgs : ReadEventArgs
    {
    }

    public class MultiSelectReadEventArgs : ReadEventArgs
    {
    }

    public class AutoCompleteReadEventArgs : ReadEventArgs
    {
    }

    public class GridRowClickEventArgs
    {
        public object Item { get; set; }

        /// <summary>The field of the clicked column.</summary>
        public string Field { get; set; }

        public EventArgs EventArgs { get; set; }

        public bool ShouldRender { get; set; }
    }

    public class GridRowRenderEventArgs
    {
        public object Item { get; set; }

        /// <summary>CSS class the handler gives the row.</summary>
        public string Class { get; set; }
    }

    public class GridState<TItem>
    {
        public ICollection<SortDescriptor> SortDescriptors { get; set; } = new List<SortDescriptor>();

        public ICollection<IFilterDescriptor> FilterDescriptors { get; set; } = new List<IFilterDescriptor>();

        public ICollection<GroupDescriptor> GroupDescriptors { get; set; } = new List<GroupDescriptor>();

        /// <summary>Indexes of the groups shown collapsed.</summary>
        public ICollection<int> CollapsedGroups { get; set; } = new List<int>();
    }

    public class GridStateEventArgs<TItem>
    {
        public GridState<TItem> GridState { get; set; }
    }

    public class ListViewCommandEventArgs
    {
        public object Item { get; set; }

        public bool IsNew { get; set; }

        public bool IsCancelled { get; set; }
    }

    public class TreeViewItemClickEventArgs
    {
        public TreeViewItemClickEventArgs(object item, EventArgs eventArgs)
        {
            Item = item;
            EventArgs = eventArgs;
        }

        public object Item { get; }

        public EventArgs EventArgs { get; }

        public bool ShouldRender { get; set; }
    }

    public class TreeViewExpandEventArgs
    {
        public object Item { get; set; }

        public bool Expanded { get; set; }
    }

    public class TreeViewDropEventArgs
    {
        public object Item { get; set; }

        public object DestinationItem { get; set; }

        public TreeViewDropPosition? DropPosition { get; set; }
    }

    public class NotificationModel
    {
        public string Text { get; set; }

        /// <summary>primary, info, success, warning or error (see ThemeConstants.Notification.ThemeColor).</summary>
        public string ThemeColor { get; set; }

        /// <summary>Milliseconds until the notification closes; 0 keeps it open.</summary>
        public int CloseAfter { get; set; } = 5000;

        public bool Closable { get; set; } = true;
    }

    /// <summary>What a tooltip template gets about the element under the pointer.</summary>
    public class TooltipTemplateContext
    {
        /// <summary>Not a Telerik member: the project's template reads the target's text through it.</summary>
        public TooltipTargetElement TargetElement { get; set; }

        public string Title { get; set; }

        public Dictionary<string, string> DataAttributes { get; set; } = new();
    }

    /// <summary>Not a Telerik type: the element a tooltip shows for.</summary>
    public class TooltipTargetElement
    {
        public string InnerText { get; set; }
    }

    public class UploadFileInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public long Size { get; set; }

        public string Extension { get; set; }

        /// <summary>Per cent uploaded.</summary>
        public int Progress { get; set; }

        public UploadFileStatus Status { get; set; }

        public bool InvalidExtension { get; set; }

        public bool InvalidMaxFileSize { get; set; }

        public bool InvalidMinFileSize { get; set; }
    }

    /// <summary>The answer of the server to an upload request.</summary>
    public class UploadHttpRequest
    {
        public int Status { get; set; }

        public string StatusText { get; set; }

        public string ResponseText { get; set; }
    }

    public class UploadSelectEventArgs
    {
        public List<UploadFileInfo> Files { get; set; }

        public bool IsCancelled { get; set; }
    }

    public class UploadEventArgs
    {
        public List<UploadFileInfo> Files { get; set; }

        /// <summary>Form fields sent with the file.</summary>
        public Dictionary<string, object> RequestData { get; set; } = new();

        public Dictionary<string, object> RequestHeaders { get; set; } = new();

        public bool IsCancelled { get; set; }
    }

    public class UploadProgressEventArgs
    {
        public List<UploadFileInfo> Files { get; set; }

        public int Progress { get; set; }

        /// <summary>Not a Telerik member: the file the progress is for.</summary>
        public UploadFileInfo FileInfo { get; set; }
    }

    public class UploadSuccessEventArgs
    {
        public List<UploadFileInfo> Files { get; set; }

        public UploadHttpRequest Request { get; set; }

        /// <summary>Not a Telerik member: the file that was uploaded.</summary>
        public UploadFileInfo FileInfo { get; set; }
    }

    public class UploadErrorEventArgs
    {
        public List<UploadFileInfo> Files { get; set; }

        public UploadHttpRequest Request { get; set; }

        /// <summary>Not a Telerik member: the file that failed.</summary>
        public UploadFileInfo FileInfo { get; set; }
    }
}
