/*
 * Lets a user start creating a markup: clicking create awaits the parent's required callback, then
 * re-renders this component.
 */
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using Telerik.SvgIcons;

namespace WELSAVEL.R2S.Model.Client.Areas.Annotations.Components;

public partial class MarkupControls
{
    [Inject]
    IStringLocalizer<ModelClientStrings> Loc { get; set; }

    [Parameter, EditorRequired]
    public EventCallback<bool> OpenInCreateMode { get; set; }

    private async Task OnCreateClickAsync()
    {
        await OpenInCreateMode.InvokeAsync();
        
        // Re-render only after the parent's handler finishes, so any state it changed is shown
        // here.
        StateHasChanged();
    }
}
