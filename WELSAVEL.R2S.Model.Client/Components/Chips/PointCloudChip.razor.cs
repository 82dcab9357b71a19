/*
 * Backs a chip for one point cloud. Its button handler passes the bound PointCloud to the parent
 * through OnPointCloudClicked, and the chip is styled as clickable in any view mode other than
 * edit mode.
 */
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.PointClouds;
using WELSAVEL.R2S.R2SViewer.Core;
using Majorsoft.Blazor.Components.Common.JsInterop.Scroll;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Components.Chips;

public partial class PointCloudChip : ComponentBase
{
    private ModalManager modalManager;


    [Inject]
    public ModalManager ModalManager { get; set; }

    [Parameter]
    public PointCloud PointCloud { get; set; }


    [Parameter]
    public EventCallback<PointCloud> OnPointCloudClicked { get; set; }

    [Parameter]
    public virtual ViewMode? CurrentViewMode { get; set; }

    /// <summary>
    ///     Gets the CSS class to add to the chip to make it look clickable
    /// </summary>
    private string clickableClass
    {
        get
        {
            // A null CurrentViewMode is not EditMode, so the chip stays clickable until edit mode
            // is set.
            if (CurrentViewMode == ViewMode.EditMode) return string.Empty;

            return "clickable";
        }
    }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }


    private async Task OnPortionsButtonClicked()
    {
        // Forwards the point cloud unchanged, so the parent decides what the click does.
        await OnPointCloudClicked.InvokeAsync(PointCloud);
    }
}
