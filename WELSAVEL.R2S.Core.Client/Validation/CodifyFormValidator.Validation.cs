/*
 * Adds Codify validation to the cascaded edit context once for each context object.
 */
namespace WELSAVEL.R2S.Core.Client.Validation;

using Microsoft.AspNetCore.Components.Forms;

public partial class CodifyFormValidator
{
    private EditContext? validatedEditContext;

    protected override void OnParametersSet()
    {
        // AddCodifyValidation adds new event handlers on every call, so reusing the same context
        // would validate twice.
        if (CurrentEditContext is not null && !ReferenceEquals(CurrentEditContext, validatedEditContext))
        {
            validatedEditContext = CurrentEditContext.AddCodifyValidation();
        }
    }
}
