/*
 * Backs a chip that shows one annotation asset and, when its button handler runs, hands that
 * annotation to the parent through OnAnnotationClicked. The chip is styled as clickable in every
 * view mode except edit mode. The icon cache, localizer and current tag come in through injection
 * or parameters for rendering.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.R2SViewer.Core;
using Majorsoft.Blazor.Components.Common.JsInterop.Scroll;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.Chips;

public partial class AnnotationsChip : ComponentBase
{
    private ModalManager modalManager;

    [Inject]
    public ModalManager ModalManager { get; set; }

    [Inject]
    private ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; }

    [Parameter]
    public IAssetChipModel Annotation { get; set; }

    [Parameter]
    public EventCallback<IAssetChipModel> OnAnnotationClicked { get; set; }

    [Parameter]
    public virtual ViewMode? CurrentViewMode { get; set; }

    [Parameter]
    public Tag CurrentTag { get; set; }

    /// <summary>
    ///     Gets the CSS class to add to the chip to make it look clickable
    /// </summary>
    private string clickableClass
    {
        get
        {
            // A null CurrentViewMode does not equal EditMode, so it falls through and still yields
            // "clickable".
            if (CurrentViewMode == ViewMode.EditMode) return string.Empty;

            return "clickable";
        }
    }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    private async Task OnAnnotationButtonClicked()
    {
        // Passes the bound Annotation on unchanged, so the parent decides what a click does.
        await OnAnnotationClicked.InvokeAsync(Annotation);
    }
}
