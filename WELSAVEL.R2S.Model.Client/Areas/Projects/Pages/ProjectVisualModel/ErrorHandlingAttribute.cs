namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

/// <summary>
/// Marks a page handler whose errors are reported through the error service.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class ErrorHandlingAttribute : Attribute
{
}
