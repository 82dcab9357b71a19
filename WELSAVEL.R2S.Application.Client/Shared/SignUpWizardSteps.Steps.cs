using WELSAVEL.R2S.Application.Client.Localisation;

namespace WELSAVEL.R2S.Application.Client.Shared;

public partial class SignUpWizardSteps
{
    /// <summary>
    /// Resource names are stored, not texts, so Loc can give each one in the current culture.
    /// </summary>
    public SignUpWizardSteps()
    {
        // One resource key per SignUpStep, in its order.
        steps = [nameof(ApplicationClientStrings.RegistrationCode), nameof(ApplicationClientStrings.ChooseHowToSignUp), nameof(ApplicationClientStrings.UserDetails)];
    }
}
