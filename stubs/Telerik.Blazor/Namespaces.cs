// Stand-in for Telerik UI for Blazor: namespaces the project imports but uses nothing from; each needs a type for its using to compile.
namespace Telerik.Blazor.Components.Common
{
    internal static class NamespaceMarker;
}

namespace Telerik.Blazor.Components.Drawer
{
    internal static class NamespaceMarker;
}

namespace Telerik.Blazor.Components.DropDownList
{
    internal static class NamespaceMarker;
}

namespace Telerik.Blazor.Components.Form
{
    internal static class NamespaceMarker;
}

namespace Telerik.Blazor.Components.ListView
{
    internal static class NamespaceMarker;
}

namespace Telerik.Blazor.Components.Notification
{
    internal static class NamespaceMarker;
}

namespace Telerik.Blazor.Components.Rail
{
    internal static class NamespaceMarker;
}

namespace Telerik.Blazor.Components.TreeView
{
    internal static class NamespaceMarker;
}

namespace Telerik.FontIcons
{
    internal static class NamespaceMarker;
}

namespace Telerik.SvgIcons
{
    /// <summary>An icon; the project only names the type (global using IconType = Telerik.SvgIcons.SvgIcon).</summary>
    public class SvgIcon
    {
    }
}
