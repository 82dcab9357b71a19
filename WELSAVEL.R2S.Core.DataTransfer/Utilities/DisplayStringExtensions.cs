using System;
using System.Globalization;

namespace WELSAVEL.R2S.Core.DataTransfer.Utilities;

/// <summary>
/// Turns values into text that does not depend on the user's culture, or into text to show to the user.
/// </summary>
public static class DisplayStringExtensions
{
    /// <summary>
    /// Gets the value's text in the invariant culture; an enum value gives its name.
    /// </summary>
    public static string ToStringInvariant(this IFormattable value)
    {
        // A null format means the general format, so 1234.5 gives "1234.5" whatever the current
        // culture.
        return value.ToString(null, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Gets "Yes" or "No" for the value, or "True" or "False" when <paramref name="asYesNo"/> is false.
    /// </summary>
    public static string ToDisplayString(this bool value, bool asYesNo)
    {
        if (asYesNo)
        {
            // Fixed English words; they are not localised.
            return value ? "Yes" : "No";
        }

        // These are "True" and "False".
        return value ? bool.TrueString : bool.FalseString;
    }
}
