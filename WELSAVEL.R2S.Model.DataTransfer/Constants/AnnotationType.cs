namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

/// <summary>
/// The kinds of annotation a search can be limited to (AnnotationFilterParameters.AnnotationTypes).
/// </summary>
public static class AnnotationType
{
    public const string Markup = "Markup";

    public const string Measurement = "Measurement";

    /// <summary>
    /// A new constant must also be added here to appear in this list.
    /// </summary>
    public static IReadOnlyList<string> AnnotationTypes { get; } = [Markup, Measurement];
}
