using System.Reflection;

namespace WELSAVEL.R2S.Client;

/// <summary>
/// The assemblies that hold routable pages and their view models besides this one (the Router and the view-model
/// registration read this list).
/// </summary>
public static class ClientAssemblies
{
    public static readonly IReadOnlyList<Assembly> Pages =
    [
        typeof(WELSAVEL.R2S.Application.Client.ApplicationRoutes).Assembly,
        typeof(WELSAVEL.R2S.Model.Client.ModelRoutes).Assembly
    ];
}
