using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.DatasetIcons.Chips;

/// <summary>
/// Chip for dataset icons for a project.
/// </summary>
public partial class ProjectChip
{
    /// <summary>
    /// Gets or sets the title of the project.
    /// </summary>
    [Parameter]
    public string ProjectTitle { get; set; }

    /// <summary>
    /// Injected once when the component is created; init-only, so the localizer cannot be swapped
    /// afterwards.
    /// </summary>
    [Inject] private IStringLocalizer<Localisation.ApplicationClientStrings> Loc { get; init; }
}
