using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Annotations.Components;

public partial class MarkupPolygonEdit
{
    private const string HiddenSection = "d-none";

    private bool HasShape => this.Item?.PolygonPoints?.Count > 0 || !this.IsInCreateMode;

    private bool NeedsLink => this.markupType is MarkupType.Link or MarkupType.Info or MarkupType.Linked or MarkupType.Polygonal;

    public Task LoadEntity(Tag? currentTag, bool isTagTypeTask) => this.InitialiseAsync(currentTag, isTagTypeTask);

    private string ShapeSectionVisibility() => this.IsInCreateMode ? string.Empty : HiddenSection;

    private string LockSectionVisibility() => this.IsInCreateMode ? HiddenSection : string.Empty;

    private string TypeSectionVisibility() => this.HasShape ? string.Empty : HiddenSection;

    private string LinkSectionVisibility() => this.HasShape && this.doesMarkupHaveType && this.NeedsLink ? string.Empty : HiddenSection;

    private string NameSectionVisibility() => this.HasShape && this.doesMarkupHaveType && (this.doesMarkupHaveLink || !this.NeedsLink) ? string.Empty : HiddenSection;
}
