/*
 * Shows one asset as a clickable chip, picks CSS classes for its preview container, and hands
 * click and delete-click events to the parent through callbacks. The component does no navigation
 * itself: both handlers pass the Asset parameter to whichever EventCallback the parent bound.
 */
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Client.Components.Chips;

public partial class AssetChip : ComponentBase
{
    private Project currentProject;
    private Asset currentAsset;
    private Vector3D? sourcePosition;
    private ModalManager modalManager;
    private IAssetChipModel asset;
    private EventCallback<IAssetChipModel> onAssetClicked;
    private EventCallback<IAssetChipModel> onAssetDeleteClicked;
    private bool canDeleteAsLabel;

    private IStringLocalizer<ModelClientStrings> loc;

    [Inject]
    public ModalManager ModalManager { get; set; }

    [Parameter, EditorRequired]
    public IAssetChipModel Asset { get; set; }

    [Parameter]
    public EventCallback<IAssetChipModel> OnAssetClicked { get; set; }

    [Parameter]
    public EventCallback<IAssetChipModel> OnAssetDeleteClicked { get; set; }

    [CascadingParameter]
    public Project CurrentProject { get; set; }

    [Parameter]
    public Asset CurrentAsset { get; set; }

    [Parameter]
    public Vector3D? SourcePosition { get; set; }

    [Parameter]
    public bool CanDeleteAsLabel { get; set; }

    /// <summary>
    /// Marks the container not clickable when the asset field has no entries in Assets or the modal
    /// manager's current preset is a StandardPreset; otherwise it is clickable. Both results keep
    /// the base container class.
    /// </summary>
    private string clickableClass =>
        asset.Assets.Length == 0 || ModalManager.CurrentPreset is StandardPreset ?
            "media-card-preview-video-container not-clickable" :
            "media-card-preview-video-container clickable";

    /// <summary>
    /// Adds the current class only while the currentAsset field is set, and yields an empty string
    /// otherwise.
    /// </summary>
    private string currentClass =>
        currentAsset is not null ?
            "media-card-preview-video-container current" :
            string.Empty;

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    private async Task AssetClicked()
    {
        // Hands the Asset parameter back to the parent. An unbound EventCallback completes without
        // doing anything.
        await OnAssetClicked.InvokeAsync(Asset);
    }

    private async Task DeleteAssetClicked()
    {
        await OnAssetDeleteClicked.InvokeAsync(Asset);
    }
}
