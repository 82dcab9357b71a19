using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit.Components;

public partial class TagDatasetMetadataSchemaDtoContainer
{
    public void SetSchemas(List<TagDatasetMetadataSchemaDto> schemas)
    {
        // Goes through the Schemas setter, so the list is copied and put in order again.
        Schemas = schemas;
        StateHasChanged();
    }

    /// <summary>
    /// Puts the field being dragged (the payload) in the place of the field it is dropped on.
    /// </summary>
    public void MovePayloadTo(TagDatasetMetadataSchemaDto target)
    {
        // Nothing moves when no field is dragged, when it is dropped on itself, or when it is not
        // in this list.
        if (Payload is null || Payload == target || !schemas.Contains(Payload))
        {
            return;
        }

        // The index is taken before removal. Moving index 4 onto index 1 puts it at 1, before the
        // target; moving index 1 onto index 4 puts it at 4, after the target.
        var targetIndex = schemas.IndexOf(target);
        schemas.Remove(Payload);
        schemas.Insert(targetIndex, Payload);
        // Clears the payload so a later drop without a new drag does nothing.
        Payload = null;
        StateHasChanged();
    }
}
