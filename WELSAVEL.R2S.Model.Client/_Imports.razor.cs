/*
 * Gives the component a string localizer for the model client strings, supplied through dependency
 * injection.
 */
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client;

public partial class _Imports : ComponentBase
{
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
}
