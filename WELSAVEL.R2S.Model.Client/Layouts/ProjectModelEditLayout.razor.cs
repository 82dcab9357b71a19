/*
 * Layout for project model editing pages inside ProjectLayout, receiving the current project as a
 * cascading parameter.
 */
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Layouts;

[Layout(typeof(ProjectLayout))]
public partial class ProjectModelEditLayout : LayoutComponentBase
{
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

    [CascadingParameter]
    public Project? CurrentProject { get; set; }
}
