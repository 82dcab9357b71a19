// Stand-in for Codify.Common.Validation (Codify's library is not served by any registry): the validation attributes.
// They are not DataAnnotations attributes: ValidationUtility checks them in a pass of its own.
namespace Codify.Common.Validation;

using System.Collections;
using System.Reflection;
using System.Text.RegularExpressions;

/// <summary>A rule on one property; <see cref="Validate"/> gives the error, or null when the value passes.</summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public abstract class PropertyValidationAttribute : Attribute
{
    public abstract ValidationError? Validate(object entity, PropertyInfo property, object? value);

    protected static ValidationError Error(object entity, PropertyInfo property, string format, IReadOnlyList<ValidationError>? innerErrors = null)
        => new(entity, property.Name, string.Format(format, ValidationUtility.GetDisplayName(property)), innerErrors);
}

public sealed class CannotBeEmptyOrWhiteSpaceAttribute : PropertyValidationAttribute
{
    public override ValidationError? Validate(object entity, PropertyInfo property, object? value)
        => string.IsNullOrWhiteSpace(value as string) ? Error(entity, property, "{0} cannot be empty.") : null;
}

public sealed class CannotBeEmptyAttribute : PropertyValidationAttribute
{
    public override ValidationError? Validate(object entity, PropertyInfo property, object? value)
        => string.IsNullOrEmpty(value as string) ? Error(entity, property, "{0} cannot be empty.") : null;
}

/// <summary>Fails when nothing is chosen: null, an empty string, or the default of a non-nullable value type (e.g. an enum's None).</summary>
public sealed class MustBeSelectedAttribute : PropertyValidationAttribute
{
    public override ValidationError? Validate(object entity, PropertyInfo property, object? value)
    {
        var type = property.PropertyType;
        var selected = value switch
        {
            null => false,
            string text => text.Length > 0,
            _ => !type.IsValueType || Nullable.GetUnderlyingType(type) != null || !value.Equals(Activator.CreateInstance(type)),
        };
        return selected ? null : Error(entity, property, "{0} must be selected.");
    }
}

public sealed class MaxLengthAttribute : PropertyValidationAttribute
{
    public MaxLengthAttribute(int length) => this.Length = length;

    public int Length { get; }

    public override ValidationError? Validate(object entity, PropertyInfo property, object? value)
        => (value?.ToString()?.Length ?? 0) > this.Length
            ? Error(entity, property, "{0} cannot be longer than " + this.Length + " characters.")
            : null;
}

public sealed class EnumerableCannotBeEmptyAttribute : PropertyValidationAttribute
{
    public override ValidationError? Validate(object entity, PropertyInfo property, object? value)
        => value is IEnumerable items && items.GetEnumerator().MoveNext() ? null : Error(entity, property, "{0} must have at least one item.");
}

/// <summary>Passes when empty (other rules require a value); otherwise the text must look like name@domain.tld.</summary>
public sealed class EmailAddressAttribute : PropertyValidationAttribute
{
    private static readonly Regex Address = new(@"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)+$");

    public override ValidationError? Validate(object entity, PropertyInfo property, object? value)
        => value is string text && text.Length > 0 && !Address.IsMatch(text) ? Error(entity, property, "{0} is not a valid e-mail address.") : null;
}

/// <summary>Validates the nested object the property holds; its errors become the inner errors.</summary>
public sealed class MustBeValidAttribute : PropertyValidationAttribute
{
    public override ValidationError? Validate(object entity, PropertyInfo property, object? value)
    {
        var errors = value == null ? [] : ValidationUtility.GetErrors(value).ToList();
        return errors.Count == 0 ? null : Error(entity, property, "{0} is not valid.", errors);
    }
}

/// <summary>Validates each object of the collection the property holds.</summary>
public sealed class MustAllBeValidAttribute : PropertyValidationAttribute
{
    public override ValidationError? Validate(object entity, PropertyInfo property, object? value)
    {
        var errors = (value as IEnumerable)?.Cast<object>().Where(i => i != null).SelectMany(ValidationUtility.GetErrors).ToList() ?? [];
        return errors.Count == 0 ? null : Error(entity, property, "{0} has items that are not valid.", errors);
    }
}
