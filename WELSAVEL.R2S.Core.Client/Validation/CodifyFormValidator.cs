/*
 * Component that receives the enclosing form's edit context as a cascading parameter.
 */
namespace WELSAVEL.R2S.Core.Client.Validation;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

public partial class CodifyFormValidator : ComponentBase
{
    [CascadingParameter]
    public EditContext? CurrentEditContext { get; set; }
}
