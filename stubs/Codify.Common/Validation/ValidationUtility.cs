// Stand-in for Codify.Common.Validation (Codify's library is not served by any registry): finding and checking the rules of an object.
namespace Codify.Common.Validation;

using System.Collections.Concurrent;
using System.Reflection;
using System.Text.RegularExpressions;

public interface IValidationRule
{
    string PropertyName { get; }

    ValidationError? Validate(object entity);
}

/// <summary>An error of one property of <see cref="Entity"/>; errors of nested objects are its inner errors.</summary>
public sealed class ValidationError
{
    public ValidationError(object entity, string? propertyName, string message, IReadOnlyList<ValidationError>? innerErrors = null)
    {
        this.Entity = entity;
        this.PropertyName = propertyName;
        this.Message = message;
        this.InnerErrors = innerErrors ?? [];
    }

    public object Entity { get; }

    public string? PropertyName { get; }

    public string Message { get; }

    public IReadOnlyList<ValidationError> InnerErrors { get; }

    public override string ToString() => this.Message;
}

public static class ValidationUtility
{
    private static readonly ConcurrentDictionary<Type, IValidationRule[]> Rules = new();

    /// <summary>Lists the rules that the attributes on the public properties of the object's type declare.</summary>
    public static IEnumerable<IValidationRule> GetValidationRules(this object entity)
        => Rules.GetOrAdd(entity.GetType(), type => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
            .SelectMany(p => p.GetCustomAttributes<PropertyValidationAttribute>(true).Select(a => (IValidationRule)new PropertyRule(p, a)))
            .ToArray());

    /// <summary>Checks every rule of the object; errors of nested objects hang under their property's error.</summary>
    public static IEnumerable<ValidationError> GetErrors(this object entity)
        => entity.GetValidationRules().Select(r => r.Validate(entity)).OfType<ValidationError>().ToList();

    /// <summary>Checks the rules of one property.</summary>
    public static IEnumerable<ValidationError> GetErrors(this object entity, string? propertyName)
        => string.IsNullOrEmpty(propertyName)
            ? entity.GetErrors()
            : entity.GetValidationRules().Where(r => r.PropertyName == propertyName).Select(r => r.Validate(entity)).OfType<ValidationError>().ToList();

    /// <summary>Replaces each error of a nested object by its leaf errors, which name the object that owns the property.</summary>
    public static IEnumerable<ValidationError> FlattenValidationErrors(this IEnumerable<ValidationError> errors)
        => errors.SelectMany(e => e.InnerErrors.Count == 0 ? [e] : e.InnerErrors.FlattenValidationErrors());

    internal static string GetDisplayName(PropertyInfo property)
    {
        var words = Regex.Replace(property.Name, "(?<=[a-z0-9])(?=[A-Z])", " ").ToLowerInvariant();
        return char.ToUpperInvariant(words[0]) + words[1..];
    }

    private sealed class PropertyRule(PropertyInfo property, PropertyValidationAttribute attribute) : IValidationRule
    {
        public string PropertyName => property.Name;

        public ValidationError? Validate(object entity) => attribute.Validate(entity, property, property.GetValue(entity));
    }
}
