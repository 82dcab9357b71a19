/*
 * Code-behind for a card that shows one IAnnotationCard. The parent passes the item, callbacks for
 * clicks on the item and on its position, the selected polygon id and a search term. The project
 * arrives as a cascading value.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class AnnotationCard : ComponentBase
{
    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

    [Parameter]
    public string? Id { get; set; }

    [Parameter]
    public virtual IAnnotationCard? Item { get; set; }

    [Parameter, EditorRequired]
    public EventCallback<IAnnotationCard> OnItemClick { get; set; }

    [Parameter, EditorRequired]
    public EventCallback<IAnnotationCard> OnPositionClick { get; set; }

    [Parameter]
    public MarkupPolygonId? SelectedMarkupPolygonId { get; set; }

    [CascadingParameter]
    public Project? CurrentProject { get; set; }

    [Parameter]
    public string? SearchTerm { get; set; }
}
