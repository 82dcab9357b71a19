using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit.Components;

public partial class TagDatasetMetadataSchemaDtoContainer
{
    public void SetSchemas(List<TagDatasetMetadataSchemaDto> schemas)
    {
        Schemas = schemas;
        StateHasChanged();
    }
}
