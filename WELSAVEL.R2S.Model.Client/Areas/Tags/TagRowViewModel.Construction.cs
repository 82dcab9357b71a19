/*
 * Builds one row of the tag list from a tag, the dataset lookup, the project slug and the position
 * units, filling in the text and links the row shows.
 */
using System.Globalization;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags;

public partial class TagRowViewModel
{
    public TagRowViewModel(Tag item, IDictionary<TagDatasetId?, LookupDto<TagDatasetId>> tagDatasetLookup, UrlSlug urlSlug, DisplayMeasurementUnit positionUnits)
    {
        this.item = item;
        this.tagDatasetLookup = tagDatasetLookup;
        this.urlSlug = urlSlug;
        this.positionUnits = positionUnits;

        DisplayName = item.Name;
        Url = $"model/projects/{urlSlug}/visual-model/tag/{item.TagIntId}";
        // A tag without an id gets an edit link with 0.
        EditUrl = ModelRoutes.GetTagEditGeneralRoute(urlSlug, item.TagIntId ?? 0);
        TagDatasetId = item.TagDatasetId ?? default;
        // A dataset not found in the lookup shows an empty dataset name, and the row counts as
        // active.
        tagDatasetLookup.TryGetValue(item.TagDatasetId, out var dataset);
        Dataset = dataset?.DisplayName ?? string.Empty;
        IsActive = dataset?.IsActive ?? true;
        Description = item.Description;
        BadgeColour = item.BadgeColour;
        BadgeText = item.BadgeText;
        // Each coordinate gets up to three decimals in the current culture. In an English culture,
        // 1.23456, 2, 0.5 gives "1.235, 2, 0.5". A tag with no position shows empty text.
        Position = item.Position is { } position
            ? string.Format(CultureInfo.CurrentCulture, "{0:0.###}, {1:0.###}, {2:0.###}", position.X, position.Y, position.Z)
            : string.Empty;
    }
}
