namespace WELSAVEL.R2S.Core.DataTransfer;

using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

public static partial class EnumExtensions
{
    /// <summary>
    /// Gets the text that describes an enum value: its <see cref="LocalisedDescriptionAttribute"/>, else its
    /// <see cref="DescriptionAttribute"/>, else its name split into words.
    /// </summary>
    /// <param name="value">The enum value.</param>
    /// <returns>The description.</returns>
    public static string GetDescription(this Enum value)
    {
        // The cache is shared by every caller and Dictionary is not thread-safe, so all reads and
        // writes happen under this lock. The keys are boxed enum values, which compare by type as
        // well as number.
        lock (attributeCache)
        {
            if (!attributeCache.TryGetValue(value, out var description))
            {
                // A value that is not a named member (an undefined number or combined flags) has
                // no field, so its ToString text is used.
                var field = value.GetType().GetField(value.ToString());
                // The name fallback puts a space before a capital that follows a lower-case letter
                // or digit: "UseBuildTools" gives "Use Build Tools" and "Level2Access" gives
                // "Level2 Access".
                description = field is null
                    ? value.ToString()
                    : GetAttributes<LocalisedDescriptionAttribute>(field, false).FirstOrDefault()?.Description
                        ?? GetAttributes<DescriptionAttribute>(field, false).FirstOrDefault()?.Description
                        ?? Regex.Replace(value.ToString(), "(?<=[a-z0-9])(?=[A-Z])", " ");
                attributeCache[value] = description;
            }

            return (string)description;
        }
    }
}
