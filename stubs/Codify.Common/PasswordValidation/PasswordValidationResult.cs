// Stand-in for Codify.PasswordValidation (Codify's library is not served by any registry).
namespace Codify.PasswordValidation;

public sealed class PasswordValidationResult(IReadOnlyList<string> failures)
{
    /// <summary>The rules the password breaks, as "must ..." phrases.</summary>
    public IReadOnlyList<string> Failures { get; } = failures;

    public bool IsAcceptable => this.Failures.Count == 0;
}
