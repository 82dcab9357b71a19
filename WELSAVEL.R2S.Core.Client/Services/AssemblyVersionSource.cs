using System.Reflection;

namespace WELSAVEL.R2S.Core.Client.Services;

/// <summary>
/// Returns the file version of the executing assembly.
/// </summary>
public class AssemblyVersionSource : IVersionSource
{
    #region Constructors

    public AssemblyVersionSource()
    {
        // Requires the assembly to carry an AssemblyFileVersionAttribute with a parseable version;
        // otherwise construction throws.
        Version = Version.Parse(Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyFileVersionAttribute>().Version);
    }

    #endregion

    #region Properties

    public Version Version { get; }

    #endregion
}
