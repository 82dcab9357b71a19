namespace WELSAVEL.R2S.Core.Client.Validation;

using System.Linq;
using Microsoft.AspNetCore.Components.Forms;

public static partial class EditContextValidationExtensions
{
    /// <summary>
    /// Validates the form's model by its data annotations and Codify validation attributes when the form is submitted, and
    /// again on each change once it shows errors.
    /// </summary>
    public static EditContext AddCodifyValidation(this EditContext editContext)
    {
        // Each call adds a new store and handlers, so calling it twice on one context validates
        // twice per event.
        var messages = new ValidationMessageStore(editContext);
        editContext.OnValidationRequested += (_, _) => ValidateModel(editContext, messages);
        editContext.OnFieldChanged += (_, _) =>
        {
            // Field edits revalidate only while messages exist, so errors first appear on submit
            // and then clear as the user corrects them.
            if (editContext.GetValidationMessages().Any())
            {
                ValidateModel(editContext, messages);
            }
        };

        return editContext;
    }
}
