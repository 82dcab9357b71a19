// Stand-in for Codify.*: namespaces the project imports but uses nothing from; each must exist for its using to compile.
namespace Codify.Common
{
    /// <summary>
    /// Each namespace gets one empty internal static class, so the namespace exists without adding
    /// any member visible outside the assembly.
    /// </summary>
    internal static class NamespaceMarker;
}

namespace Codify.Common.Extensions
{
    internal static class NamespaceMarker;
}

namespace Codify.Common.Result
{
    internal static class NamespaceMarker;
}

namespace Codify.Common.Results
{
    internal static class NamespaceMarker;
}

namespace Codify.Common.Text
{
    internal static class NamespaceMarker;
}

namespace Codify.Common.DataTransfer
{
    internal static class NamespaceMarker;
}

namespace Codify.Common.ChangeTracking
{
    internal static class NamespaceMarker;
}

namespace Codify.Common.Mapping
{
    internal static class NamespaceMarker;
}

namespace Codify.Common.Errors
{
    internal static class NamespaceMarker;
}

namespace Codify.Common.Core.Commands
{
    internal static class NamespaceMarker;
}

namespace Codify.Collections
{
    internal static class NamespaceMarker;
}

namespace Codify.Types
{
    internal static class NamespaceMarker;
}

namespace Codify.Blazor.Common.Services.Js
{
    internal static class NamespaceMarker;
}
