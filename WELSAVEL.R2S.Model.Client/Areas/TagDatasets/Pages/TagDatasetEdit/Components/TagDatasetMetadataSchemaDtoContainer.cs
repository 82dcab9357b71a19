/*
 * Holds a sorted copy of a dataset's metadata schemas for a rendered body. It reports whether any
 * schema still needs saving and lists the schema ids.
 */
#nullable enable
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit.Components;

public partial class TagDatasetMetadataSchemaDtoContainer : ComponentBase
{
    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

    [Parameter] public List<TagDatasetMetadataSchemaDto>? Schemas
    {
        get => schemas;
        // Sorts unsaved schemas first, because false orders before true, and then by name. A null
        // value becomes an empty list. For example, saved "A" and unsaved "B" give B, A.
        set => schemas = [.. value?.OrderBy(x => !x.ShouldBeSaved).ThenBy(x => x.Name) ?? Enumerable.Empty<TagDatasetMetadataSchemaDto>()];
    }

    private List<TagDatasetMetadataSchemaDto> schemas = [];
    [Parameter] public RenderFragment? Body { get; set; }
    [Parameter] public TagDatasetMetadataSchemaDto? Payload { get; set; }

    public bool HasUnsavedSchemas => Schemas.Any(x => x.ShouldBeSaved);
    /// <summary>
    /// Builds a new list on every read.
    /// </summary>
    public IList<TagDatasetMetadataSchemaId> TagDatasetMetadataSchemaIds => Schemas.Select(x => x.Id).ToList();
}
