// Stand-in for Codify.Common.Utility (Codify's library is not served by any registry): argument checks.
namespace Codify.Common.Utility;

using System.Runtime.CompilerServices;

/// <summary>
/// Argument checks: a null value throws ArgumentNullException, and an empty string or collection
/// throws ArgumentException; the extension form returns the checked value.
/// </summary>
public static class Param
{
    public static void RequireNotNull<T>(T value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        if (value is null)
        {
            throw new ArgumentNullException(paramName);
        }
    }

    public static void RequireNotNullOrEmpty(string? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        RequireNotNull(value, paramName);
        if (value!.Length == 0)
        {
            throw new ArgumentException("Value cannot be empty.", paramName);
        }
    }

    public static void RequireNotNullOrEmpty<T>(IEnumerable<T>? value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        RequireNotNull(value, paramName);
        if (!value!.Any())
        {
            throw new ArgumentException("Collection cannot be empty.", paramName);
        }
    }
}

public static class ParamExtensions
{
    public static T RequireNotNull<T>(this T value, [CallerArgumentExpression(nameof(value))] string? paramName = null)
    {
        Param.RequireNotNull(value, paramName);
        return value;
    }
}
