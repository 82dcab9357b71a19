namespace WELSAVEL.R2S.Model.Client.Components.QuickSearch;

internal static class EnumHelper
{
    /// <summary>
    /// Values come sorted by their numeric value, not by declaration order.
    /// </summary>
    public static IEnumerable<T> GetValues<T>() where T : struct, Enum => Enum.GetValues<T>();

    /// <summary>
    /// The name of the value, used as its localisation key.
    /// </summary>
    public static string ToStringValue<T>(this T value) where T : struct, Enum => value.ToString();
}
