// Stand-in for Majorsoft.Blazor.Components.Common.JsInterop.Scroll: the project imports the namespace and uses none of it.
namespace Majorsoft.Blazor.Components.Common.JsInterop.Scroll;

internal static class Namespace
{
}
