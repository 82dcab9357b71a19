using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Components.AnnotationSearch;

/// <summary>
/// Lookups use ModelClientStrings.Culture; when that is null the current UI culture applies.
/// </summary>
public static class ModelStringHelper
{
    /// <summary>
    /// The text shown for an annotation type: its localised string where there is one, else the type itself.
    /// </summary>
    public static string GetAnnotationTypeString(string annotationType) =>
        ModelClientStrings.ResourceManager.GetString(annotationType, ModelClientStrings.Culture) ?? annotationType;
}
