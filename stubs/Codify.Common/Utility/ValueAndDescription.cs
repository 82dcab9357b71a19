// Stand-in for Codify.Common.Utility (Codify's library is not served by any registry).
namespace Codify.Common.Utility;

using System.ComponentModel;
using System.Reflection;

/// <summary>A value with the text that shows it, e.g. an option of a drop-down list.</summary>
public class ValueAndDescription<T>
{
    public ValueAndDescription()
    {
    }

    public ValueAndDescription(T value, string description)
    {
        this.Value = value;
        this.Description = description;
    }

    public T Value { get; set; }

    public string Description { get; set; }

    /// <summary>One entry per value of an enum (its [Description] or its name), or No/Yes for bool.</summary>
    public static IEnumerable<ValueAndDescription<T>> ForEnum()
    {
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (type == typeof(bool))
        {
            return [new((T)(object)false, "No"), new((T)(object)true, "Yes")];
        }

        return type.GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => new ValueAndDescription<T>((T)f.GetValue(null)!, f.GetCustomAttribute<DescriptionAttribute>()?.Description ?? f.Name))
            .ToList();
    }

    public override string ToString() => this.Description;
}
