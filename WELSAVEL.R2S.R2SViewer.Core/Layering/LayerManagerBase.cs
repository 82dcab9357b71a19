/*
 * Drives layer visibility across cameras through one LayerVisibility per layer: enabling or
 * disabling listed layers, or setting an exact visible set over every layer in the enum, with
 * Update raising the visibility event each time.
 */
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.R2SViewer.Core.Layering;

public abstract partial class LayerManagerBase
{
    private static Layer[] allLayers { get; } = Enum.GetValues<Layer>();
    private readonly IDictionary<Layer, LayerVisibility> layerVisibility;

    public event EventHandler<LayerVisibilityChangedEventArgs>? OnLayerVisibilityChanged;

    public async Task DisableLayersAsync(IR2SCamera camera, params Layer[] layers)
    {
        foreach (var layer in layers)
        {
            await layerVisibility[layer].Disable(camera);
            OnLayerDisabled(layer, camera);
        }
    }

    public async Task EnableLayersAsync(IR2SCamera camera, params Layer[] layers)
    {
        foreach (var layer in layers)
        {
            await layerVisibility[layer].Enable(camera);
            OnLayerEnabled(layer, camera);
        }
    }

    /// <summary>
    /// Every enum value is updated, so listed layers show and all others hide; with layers A, B and
    /// C and a call for B, A and C hide, B shows, and three events fire.
    /// </summary>
    public async Task SetLayerVisibility(IR2SCamera camera, params Layer[] layers)
    {
        foreach (var layer in allLayers)
        {
            await Update(camera, layer, layers.Contains(layer));
        }
    }

    public async Task Update(IR2SCamera camera, Layer layer, bool isVisible)
    {
        await layerVisibility[layer].Update(camera, isVisible);
        OnLayerVisibilityChanged?.Invoke(this, new LayerVisibilityChangedEventArgs(camera, layer, isVisible));
    }
}
