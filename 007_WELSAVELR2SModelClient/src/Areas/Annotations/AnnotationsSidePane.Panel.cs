using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Areas.Annotations;

public partial class AnnotationsSidePane
{
    public void ToggleVisibility()
    {
        Panel.ToggleVisibility();
        Refresh?.Invoke();
    }

    public async Task OpenInEditMode(MarkupPolygonId markupPolygonId)
    {
        if (!Panel.IsOpen)
        {
            ToggleVisibility();
        }

        await OpenForEditSelectedMarkup(markupPolygonId);
    }
}
