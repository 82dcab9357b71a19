using System.Globalization;
using Codify.Common.Utility.Colour;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Annotations.Components;

public partial class MarkupPolygonEdit
{
    /// <summary>
    /// A CSS class that hides a section; an empty class leaves the section shown.
    /// </summary>
    private const string HiddenSection = "d-none";

    /// <summary>
    /// In edit mode a shape always exists; in create mode, only once points have been drawn.
    /// </summary>
    private bool HasShape => this.Item?.PolygonPoints?.Count > 0 || !this.IsInCreateMode;

    /// <summary>
    /// These markup types need a link before the name section appears.
    /// </summary>
    private bool NeedsLink => this.markupType is MarkupType.Link or MarkupType.Info or MarkupType.Linked or MarkupType.Polygonal;

    public async Task LoadEntity(Tag? currentTag, bool isTagTypeTask)
    {
        await this.InitialiseAsync(currentTag, isTagTypeTask);

        if (this.Item != null)
        {
            this.IsLocked = this.Item.IsLocked;
            // Tracking starts after loading, so the loaded values are the baseline for changes.
            this.changeTracker.SetTrackableItem(this.Item);
        }
    }

    /// <summary>
    /// The line colour of the markup as the colour picker shows it.
    /// </summary>
    private string GetRgbColour()
    {
        // LineColour packs red, green and blue as 0xRRGGBB, and each byte cast keeps the low 8
        // bits: 0x3366CC gives 0x33, 0x66, 0xCC. A null item gives black.
        var colour = this.Item?.LineColour ?? 0;

        return new RgbaColour((byte)(colour >> 16), (byte)(colour >> 8), (byte)colour).ToString();
    }

    /// <summary>
    /// Sets the line colour of the markup from a colour picker value ("#rrggbb" or "rgba(r, g, b, a)") and redraws it.
    /// </summary>
    private void SetRgbColour(string? value)
    {
        if (this.Item == null || string.IsNullOrWhiteSpace(value))
        {
            return;
        }

        // "#3366cc" gives 51, 102, 204. The rgba form takes the first three numbers, drops alpha
        // and truncates fractions. Parts must be 0 to 255, or they spill into the next byte when
        // packed.
        int[] parts = value.StartsWith('#')
            ? [Convert.ToInt32(value.Substring(1, 2), 16), Convert.ToInt32(value.Substring(3, 2), 16), Convert.ToInt32(value.Substring(5, 2), 16)]
            : value[(value.IndexOf('(') + 1)..value.IndexOf(')')].Split(',').Take(3).Select(p => (int)double.Parse(p, CultureInfo.InvariantCulture)).ToArray();

        this.Item.LineColour = (parts[0] << 16) | (parts[1] << 8) | parts[2];
        // The redraw is started without waiting for it.
        _ = this.SetMarkupLinkColour();
    }

    /// <summary>
    /// Links the markup to the tag or task chosen in the list.
    /// </summary>
    private void LinkTag(int? tagId)
    {
        // A tag missing from the current results leaves the linked name and dataset null. A name
        // already set is kept.
        var tag = this.currentTagResults?.FirstOrDefault(t => t.TagIntId == tagId);

        this.Item.AssociatedTagId = tagId == null ? null : new TagId(tagId.Value);
        this.Item.AssociatedTagName = tag?.Name;
        this.Item.AssociatedTagDatasetId = tag?.TagDatasetId;
        this.Item.Name ??= tag?.Name;
        this.doesMarkupHaveLink = tagId != null;
    }

    /// <summary>
    /// Links the markup to the asset or plan chosen in the list.
    /// </summary>
    private void LinkAsset(int? assetId)
    {
        // A result may carry its id as AssetIntId or as AssetId, so both are checked.
        var asset = this.currentAssetResults?.FirstOrDefault(a => (a.AssetIntId ?? a.AssetId?.Value) == assetId);

        this.Item.AssociatedAssetId = assetId == null ? null : new AssetId(assetId.Value);
        this.Item.AssociatedAssetName = asset?.Name;
        this.Item.Name ??= asset?.Name;
        this.doesMarkupHaveLink = assetId != null;
    }

    private string ShapeSectionVisibility() => this.IsInCreateMode ? string.Empty : HiddenSection;

    private string LockSectionVisibility() => this.IsInCreateMode ? HiddenSection : string.Empty;

    private string TypeSectionVisibility() => this.HasShape ? string.Empty : HiddenSection;

    private string LinkSectionVisibility() => this.HasShape && this.doesMarkupHaveType && this.NeedsLink ? string.Empty : HiddenSection;

    /// <summary>
    /// The name section shows once a shape and type exist and, where the type needs one, a link has
    /// been chosen.
    /// </summary>
    private string NameSectionVisibility() => this.HasShape && this.doesMarkupHaveType && (this.doesMarkupHaveLink || !this.NeedsLink) ? string.Empty : HiddenSection;
}
