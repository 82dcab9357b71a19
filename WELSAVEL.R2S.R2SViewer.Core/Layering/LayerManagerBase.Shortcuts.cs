/*
 * Sets up per-layer visibility records and offers short calls for changing which layers a camera
 * sees. The constructor builds one LayerVisibility for each distinct layer in allLayers; Distinct
 * keeps ToDictionary from throwing on a repeated layer. Enable, Disable and Set pass straight to
 * the async layer methods. IsVisible reads that dictionary, and the two protected hooks raise
 * OnLayerVisibilityChanged with the camera, the layer and its new state.
 */
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.R2SViewer.Core.Layering;

public abstract partial class LayerManagerBase
{
    protected LayerManagerBase()
    {
        layerVisibility = allLayers.Distinct().ToDictionary(layer => layer, layer => new LayerVisibility(layer));
    }

    public Task Enable(IR2SCamera camera, params Layer[] layers) => EnableLayersAsync(camera, layers);

    public Task Disable(IR2SCamera camera, params Layer[] layers) => DisableLayersAsync(camera, layers);

    /// <summary>
    /// Makes exactly the given layers visible to the camera.
    /// </summary>
    public Task Set(IR2SCamera camera, params Layer[] layers) => SetLayerVisibility(camera, layers);

    /// <summary>
    /// Throws KeyNotFoundException for a layer missing from allLayers.
    /// </summary>
    public bool IsVisible(Layer layer, IR2SCamera camera) => layerVisibility[layer].IsVisible(camera);

    /// <summary>
    /// Sets the layers from the visibility the user chose for the datasets.
    /// </summary>
    public abstract Task UpdateFromDatasetState(bool shouldRequestRedraw = true);

    protected virtual void OnLayerEnabled(Layer layer, IR2SCamera camera)
    {
        OnLayerVisibilityChanged?.Invoke(this, new LayerVisibilityChangedEventArgs(camera, layer, true));
    }

    protected virtual void OnLayerDisabled(Layer layer, IR2SCamera camera)
    {
        OnLayerVisibilityChanged?.Invoke(this, new LayerVisibilityChangedEventArgs(camera, layer, false));
    }
}
