/*
 * Opens or toggles the side pane, then loads it to create a markup for a tag or to edit an
 * existing markup.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Annotations;

public partial class AnnotationsSidePane
{
    public void ToggleVisibility()
    {
        Panel.ToggleVisibility();
        // Refresh lets the owner re-render after the toggle, and is skipped when nobody listens.
        Refresh?.Invoke();
    }

    public void Open()
    {
        // Toggles only when the pane is closed, so an open pane stays open.
        if (!Panel.IsOpen)
        {
            ToggleVisibility();
        }
    }

    public async Task OpenInCreateMode(Tag? currentTag, bool isTagTypeTask)
    {
        Open();

        await OpenForCreateEditTag(currentTag, isTagTypeTask);
    }

    public async Task OpenInEditMode(MarkupPolygonId markupPolygonId)
    {
        Open();

        await OpenForEditSelectedMarkup(markupPolygonId);
    }
}
