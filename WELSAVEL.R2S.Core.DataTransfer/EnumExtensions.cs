/*
 * Reads typed custom attributes from a reflected field and keeps a static object cache keyed by
 * enum value.
 */
namespace WELSAVEL.R2S.Core.DataTransfer;

using WELSAVEL.R2S.Core.DataTransfer.Localisation;

using System;
using System.Collections.Generic;
using System.Reflection;

public static partial class EnumExtensions
{
    private static readonly Dictionary<Enum, object> attributeCache = [];

    private static T[] GetAttributes<T>(FieldInfo? field, bool inherit) where T : class
    {
        // Precondition: field must not be null.
        return (T[])field!.GetCustomAttributes(typeof(T), inherit);
    }
}
