/*
 * Component with an injected localizer for the core client string resources.
 */
namespace WELSAVEL.R2S.Core.Client;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

public class _Imports : ComponentBase
{
    [Inject]
    private IStringLocalizer<Localisation.CoreClientStrings> Loc { get; set; } = default!;
}
