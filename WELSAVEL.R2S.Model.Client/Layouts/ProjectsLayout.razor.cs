/*
 * Layout for the projects listing inside MainLayout; CurrentProject here is a plain property, not
 * a parameter or injected value.
 */
using WELSAVEL.R2S.Core.Client.Shared;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Layouts;

[Layout(typeof(MainLayout))]
public partial class ProjectsLayout : LayoutComponentBase
{
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

    public Project? CurrentProject { get; set; }
}
