/*
 * Renders a list of selected strings as a row of chips, one per entry, each showing its text and a
 * close icon. When SelectedItems is null or empty, nothing at all is emitted, not even the
 * wrapping div.
 */
using System.Collections.Generic;
using System.Linq;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components.Chips;

public class StringMetadataChip : ComponentBase
{
    [Parameter]
    public List<string> SelectedItems { get; set; }

    [Parameter]
    public EventCallback UpdateSelectedItems { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    #region Razor : WELSAVEL.R2S.Model.Client/Components/Chips/StringMetadataChip.razor

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The guard keeps a null or empty list from producing an empty wrapper; for example, an
        // empty list renders nothing.
        if (SelectedItems != null && SelectedItems.Any())
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "b-hy3ywpi2gv");

            // Sequence numbers 2 to 14 repeat on every pass, as Blazor expects inside loops; three
            // items therefore give three sibling chip divs.
            foreach (var s in SelectedItems)
            {
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "k-chip k-chip-md k-rounded-md k-chip-solid k-chip-solid-base m-1 string-metadata-chip");
                __builder.AddAttribute(4, "b-hy3ywpi2gv");
                __builder.OpenElement(5, "span");
                __builder.AddAttribute(6, "class", "k-chip-content");
                __builder.AddAttribute(7, "b-hy3ywpi2gv");
                // AddContent writes the item as text, so any markup characters in it are displayed
                // rather than parsed.
                __builder.AddContent(8, s);
                __builder.CloseElement();
                // Adds whitespace between the text span and the close-icon span.
                __builder.AddMarkupContent(9, "\r\n                ");

                __builder.OpenElement(10, "span");
                __builder.AddAttribute(11, "class", "close-icon");
                __builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, 
                 () => { }));
                __builder.AddAttribute(13, "b-hy3ywpi2gv");
                __builder.AddMarkupContent(14, "<i class=\"fas fa-times\" b-hy3ywpi2gv></i>");
                
                // Closes the close-icon span and then the chip div, matching the two elements
                // opened for each item; the outer div closes after the loop.
                __builder.CloseElement();
                __builder.CloseElement();
            }

            __builder.CloseElement();
        }
    }

    #endregion
}
