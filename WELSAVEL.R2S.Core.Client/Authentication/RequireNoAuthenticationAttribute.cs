namespace WELSAVEL.R2S.Core.Client.Authentication;

/// <summary>
/// Marks a page that anonymous users may view, such as the login page.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class RequireNoAuthenticationAttribute : Attribute
{
}
