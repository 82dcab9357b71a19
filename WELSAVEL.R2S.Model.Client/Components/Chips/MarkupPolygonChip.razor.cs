/*
 * Highlights the viewer polygon that matches this chip while the pointer is over the chip. Each
 * mouse handler looks the polygon up in the markup engine by the chip's MarkupPolygonId and
 * switches its hover state, which keeps the chip and the 3D drawable in step. Selection and
 * position clicks are reported to the parent through OnSelect and OnPositionClick.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;
using WELSAVEL.R2S.Model.Client.Localisation;
using Majorsoft.Blazor.Components.Common.JsInterop.Scroll;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.Chips
{
    public partial class MarkupPolygonChip : ComponentBase
    {
        [Parameter] [EditorRequired] public MarkupPolygon MarkupPolygon { get; set; }
        [Parameter] [EditorRequired] public ViewerMarkupEngine MarkupEngine { get; set; }
        [Parameter] [EditorRequired] public EventCallback<MarkupPolygon> OnSelect { get; set; }
        [Parameter] [EditorRequired] public EventCallback<IMarkupPolygonChipModel> OnPositionClick { get; set; }
        [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        private async Task OnMouseOver()
        {
            // If the engine holds no drawable for this id, hovering does nothing rather than
            // failing.
            if (MarkupEngine.TryGetMarkupPolygon(MarkupPolygon.MarkupPolygonId.Value, out MarkupPolygonDrawable drawable))
                await drawable.UpdateMouseOver(true, true);
        }

        private async Task OnMouseOut()
        {
            // Mirrors OnMouseOver with false, clearing the highlight it set.
            if (MarkupEngine.TryGetMarkupPolygon(MarkupPolygon.MarkupPolygonId.Value, out MarkupPolygonDrawable drawable))
                await drawable.UpdateMouseOver(false, true);
        }
    }
}
