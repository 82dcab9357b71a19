using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Drawables;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer;
using WELSAVEL.R2S.R2SViewer.Core.Drawables;
using WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components;

/// <summary>
/// Class that invokes a tooltip on the viewer.
/// </summary>
public partial class ViewerTooltip : ComponentBase, IDisposable
{
	private const int TooltipWidth = 150;
	
	//The Three.js hotspot that is currently being hovered over.
    private IHotspot HoveredHotspot { get; set; }
    private MarkupPolygon HoveredMarkupPolygon { get; set; }
    private IHotspot LoadedHotspot { get; set; }

    /// <summary>
    /// The cache that holds all project asset class icons.
    /// </summary>
    [EditorRequired]
    [Parameter]
    public ProjectAssetClassIconCache ProjectAssetClassIconCache { get; set; }
    
    //The position of the tooltip
    private double PositionLeft { get; set; }
    private double PositionTop { get; set; }

    //Tooltip data
    private string Title { get; set; }
    private string SvgIcon { get; set; }

    private bool HasSvgIcon => !String.IsNullOrWhiteSpace(SvgIcon);
    
    //Is tooltip visible
    private bool IsTooltipVisible { get;  set; } = false;

    //Cancellation Tokens for tooltips
    private CancellationTokenSource? debounceCancellationTokenSource;
    private CancellationTokenSource? tooltipCancellationTokenSource;

    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = null!;

    /// <summary>
    /// Debouncing a callback. If duration 0, call immediately and stops, otherwise waits for duration to call the callback
    /// 
    /// From: 
    /// https://stackoverflow.com/questions/28472205/c-sharp-event-debounce
    /// </summary>
    /// <param name="delay"></param>
    /// <param name="func"></param>
    private void Debounce(
        TimeSpan delay,
        Action func)
    {
        // Cancel the current queued action
        // to run the new one instead.
        // If there was no queued action yet, this does nothing.
        debounceCancellationTokenSource?.Cancel();
        
        // In the case that the action has already run,
        // the cancellation token source will be disposed
        // and thus throw an exception if disposed.
        try
        {
            debounceCancellationTokenSource?.Dispose();
        }
        catch
        {
            // ignored
        }

        //Pass the token so that if the CancellationTokenSource is Disposed anywhere, it
        // cancels the action, meaning a new task does not get created.
        debounceCancellationTokenSource = new CancellationTokenSource();
        var token = debounceCancellationTokenSource.Token;

        // The token passed to ContinueWith skips the callback when cancelled during the delay. The
        // check inside covers a cancel arriving after the delay ends.
        Task
            .Delay(delay, token)
            .ContinueWith(
                _ =>
                {
                    if (!token.IsCancellationRequested)
                        func?.Invoke();
                },
                token);
    }

    /// <summary>
    /// Call to show a tooltip based on a pointer interaction event.
    /// </summary>
    /// <param name="args"></param>
    public void ShowTooltip(PointerInteractionEventArgs args)
    {
        // TrackPointer creates a fresh tooltip token source, so the token read next belongs to
        // this call. HideTooltip cancels it.
        TrackPointer(args);
        CancellationToken? token = tooltipCancellationTokenSource?.Token;
        
        // Only the last pointer event within 25 ms loads a tooltip.
        Debounce(TimeSpan.FromMilliseconds(25), async () =>
        {
            // A missing token counts as cancelled, so nothing is shown.
            if(!(token?.IsCancellationRequested ?? true))
            {
                // Model drawables are checked first, then markup polygons. Only then comes the
                // hotspot remembered by TrackPointer.
                ModelDrawable? component = args.Object as ModelDrawable;

                if (component != null)
                {
                    await LoadAndShowComponentTooltip(component);
                    return;
                }

                MarkupPolygonDrawable? markupDrawable = args.Object as MarkupPolygonDrawable;

                if (markupDrawable != null)
                {
                    await LoadAndShowMarkupTooltip(markupDrawable);
                    return;
                }

                var hotspot = HoveredHotspot;
                
                if (hotspot == null)
                    return;
                
                await LoadAndShowHotspotTooltip(hotspot);
            }
        });
    }

    /// <summary>
    /// Hide the tooltip.
    /// </summary>
    /// <param name="args"></param>
    public async Task HideTooltip(PointerInteractionEventArgs? args)
    {
        // Clearing HoveredHotspot means a load that finishes after this records no loaded hotspot.
        CancelToken();
        HoveredHotspot = null;
        HoveredMarkupPolygon = null;

        if (IsTooltipVisible)
        {
            IsTooltipVisible = false;
        }
        
        await StateHasChangedAsync();
    }

    /// <summary>
    /// Load and then show the tooltip for a model drawable.
    /// </summary>
    /// <param name="component"></param>
    private async Task LoadAndShowComponentTooltip(ModelDrawable? component)
    {
        this.IsTooltipVisible = true;
        await LoadComponentData(component!);
        await StateHasChangedAsync();
    }

    /// <summary>
    /// Load and then show the tooltip for a hotspot.
    /// </summary>
    private async Task LoadAndShowHotspotTooltip(IHotspot hotspot)
    {
        if (tooltipCancellationTokenSource?.IsCancellationRequested ?? false)
            return;

        // A hotspot that is already loaded shows at once without loading again.
        this.IsTooltipVisible = this.LoadedHotspot == hotspot;

        if (this.IsTooltipVisible)
        {
            await StateHasChangedAsync();
            return;
        }

        // Cleared first so the previous hotspot's text and icon are not shown while the new one
        // loads.
        this.Title = string.Empty;
        this.SvgIcon = string.Empty;

        await StateHasChangedAsync();

        // Other hotspot types load nothing but are still shown below.
        switch (hotspot)
        {
            case Hotspot assetHotspot:
                await LoadAssetData(assetHotspot);

                break;
            
            case TagHotspot tagHotspot:
                await LoadTagData(tagHotspot);
                
                break;
        }

        // Checked again after loading, so a hide during the load keeps the tooltip hidden.
        if (tooltipCancellationTokenSource?.IsCancellationRequested ?? false)
            return;

        this.IsTooltipVisible = true;

        await StateHasChangedAsync();
    }

    /// <summary>
    /// Load and then show the tooltip for a markup polygon.
    /// </summary>
    /// <param name="markup"></param>
    private async Task LoadAndShowMarkupTooltip(MarkupPolygonDrawable markup)
    {
        this.IsTooltipVisible = true;
        await LoadMarkupData(markup);
        await StateHasChangedAsync();
    }

    /// <summary>
    /// Loads the data into the tooltip with the model drawable.
    /// </summary>
    /// <param name="component"></param>
    private async Task LoadComponentData(
        ModelDrawable component)
    {
        this.Title = component.Name;
        // Every model drawable gets the same icon.
        this.SvgIcon = "ic_fluent_cube_24_filled";

        await StateHasChangedAsync();
    }

    /// <summary>
    /// Loads the data into the tooltip with the markup data.
    /// </summary>
    /// <param name="drawable"></param>
    private async Task LoadMarkupData(MarkupPolygonDrawable drawable)
    {
        this.Title = drawable.Markup.Name;

        await StateHasChangedAsync();
    }

    /// <summary>
    /// Load the asset of this hotspot for the tooltip.
    /// </summary>
    /// <param name="hotspot"></param>
    private async Task LoadAssetData(Hotspot? hotspot)
    {
        if (hotspot == null)
            return;

        this.Title = "Loading...";

        await StateHasChangedAsync();

        try
        {
            Asset asset = await hotspot.GetTargetAsset();

            this.Title = asset.Name ?? "Error: Asset did not load.";
            // The project's own class icon comes first. The asset type icon is used when the cache
            // returns null.
            this.SvgIcon = ProjectAssetClassIconCache.GetIconResourceName(asset.AssetClassId) ?? AssetTypeIconHelper.GetAssetTypeIconResourceName(asset.AssetType);
            // LoadAndShowHotspotTooltip compares against this to skip reloading the same hotspot.
            this.LoadedHotspot = this.HoveredHotspot;
        }
        catch (Exception exception)
        {
            Console.WriteLine(exception);
            // Clearing it makes the next hover load the asset again.
            this.LoadedHotspot = null;
        }
    }
    
    private async Task LoadTagData(TagHotspot? hotspot)
    {
        if (hotspot == null)
            return;

        this.Title = "Loading...";

        await StateHasChangedAsync();
        
        Tag tag = await hotspot.GetTargetTag();
        
        this.Title = tag.Name;
        this.LoadedHotspot = this.HoveredHotspot;
    }
    
    /// <summary>
    /// Cancel any queued tooltip.
    /// </summary>
    private void CancelToken()
    {
        // Cancel on a source that is already disposed throws ObjectDisposedException. HideTooltip
        // can run again on the same source.
        try
        {
            tooltipCancellationTokenSource?.Cancel();
            tooltipCancellationTokenSource?.Dispose();
        }
        catch
        {
            // ignored
        }
    }

    private async Task StateHasChangedAsync()
    {
        await InvokeAsync(StateHasChanged);
    }
}
