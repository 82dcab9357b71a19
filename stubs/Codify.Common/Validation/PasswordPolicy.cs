// Stand-in for Codify's password policy (Codify's library is not served by any registry).
namespace Codify.Common.Validation;

using Codify.PasswordValidation;

/// <summary>A password needs at least 8 characters, with an upper-case letter, a lower-case letter and a digit.</summary>
public static class PasswordPolicy
{
    public const int MinimumLength = 8;

    public static Task<PasswordValidationResult> ValidatePasswordAsync(string? password)
    {
        password ??= string.Empty;
        var failures = new List<string>();
        if (password.Length < MinimumLength)
        {
            failures.Add($"be at least {MinimumLength} characters long");
        }

        if (!password.Any(char.IsUpper))
        {
            failures.Add("contain an upper-case letter");
        }

        if (!password.Any(char.IsLower))
        {
            failures.Add("contain a lower-case letter");
        }

        if (!password.Any(char.IsDigit))
        {
            failures.Add("contain a digit");
        }

        return Task.FromResult(new PasswordValidationResult(failures));
    }

    public static string GetFailureMessage(PasswordValidationResult result)
        => result.IsAcceptable ? string.Empty : "The password must " + string.Join(", ", result.Failures) + ".";
}
