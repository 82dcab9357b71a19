namespace WELSAVEL.R2S.Core.Client.Properties;

/// <summary>
/// Settings of the web application as a whole; the program sets <see cref="Default"/> from its configuration.
/// </summary>
public sealed class WebApplicationSettings
{
    /// <summary>
    /// Replacing this instance changes what every later reader sees.
    /// </summary>
    public static WebApplicationSettings Default { get; set; } = new();

    /// <summary>
    /// Used when no configured name replaces it.
    /// </summary>
    public string Name { get; set; } = "R2S";
}
