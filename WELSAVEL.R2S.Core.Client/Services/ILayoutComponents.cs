using Microsoft.AspNetCore.Components;

namespace WELSAVEL.R2S.Core.Client.Services;

/// <summary>
/// The components an application adds to every page of the main layout, such as dialog hosts.
/// </summary>
public interface ILayoutComponents
{
    /// <summary>
    /// MainLayout passes these on in this order; a null sequence counts as none.
    /// </summary>
    IEnumerable<RenderFragment> Components { get; }
}
