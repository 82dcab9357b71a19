using System.Collections.ObjectModel;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit.Components;

public partial class TagDataFieldCard
{
    public TagDataFieldCard()
    {
        // Every metadata type except None is offered for choice.
        AvailableMetadataTypes = Enum.GetNames<MetadataType>().Where(name => name != nameof(MetadataType.None)).ToList();
    }

    /// <summary>
    /// Puts the options in name order.
    /// </summary>
    private void SortOptions()
    {
        if (EditableListOptions is null)
        {
            return;
        }

        // ObservableCollection has no in-place sort, so a sorted copy replaces it; the name sort
        // is case-aware by the default string order.
        EditableListOptions = new ObservableCollection<TagDatasetMetadataSchemaListOption>(EditableListOptions.OrderBy(o => o.Name));
        StateHasChanged();
    }

    /// <summary>
    /// The option in the list that is the given one: the same saved id, or for a new option the same new id.
    /// </summary>
    private TagDatasetMetadataSchemaListOption? FindOption(TagDatasetMetadataSchemaListOption option) =>
        EditableListOptions?.FirstOrDefault(o => ReferenceEquals(o, option)
            || (option.TagDatasetMetadataSchemaListOptionId is not null && o.TagDatasetMetadataSchemaListOptionId == option.TagDatasetMetadataSchemaListOptionId)
            || (option.TagDatasetMetadataSchemaListOptionId is null && o.TagDatasetMetadataSchemaListOptionId is null && o.NewOptionId == option.NewOptionId));
}
