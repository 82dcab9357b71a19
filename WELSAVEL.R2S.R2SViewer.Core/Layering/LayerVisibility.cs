/*
 * Tracks, per camera, whether one layer is visible, and calls the camera's layer enable or disable
 * only when the stored state differs, so repeated calls change nothing.
 */
using WELSAVEL.R2S.R2SViewer.Core.Cameras;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.R2SViewer.Core.Layering;

public partial class LayerVisibility
{
    private readonly Layer layer;
    private IDictionary<IR2SCamera, bool> cameras;

    public Layer Layer { get; }

    public async Task Disable(IR2SCamera camera)
    {
        if (IsVisible(camera))
        {
            // The layer's enum value is used as the camera layer number.
            await camera.Layers.Disable((int)Layer);
            cameras[camera] = false;
        }
    }

    public async Task Enable(IR2SCamera camera)
    {
        if (!IsVisible(camera))
        {
            await camera.Layers.Enable((int)Layer);
            cameras[camera] = true;
        }
    }

    public async Task<bool> Toggle(IR2SCamera camera)
    {
        if (IsVisible(camera))
        {
            await Disable(camera);
            return false;
        }

        await Enable(camera);
        return true;
    }

    public async Task Update(IR2SCamera camera, bool isVisible)
    {
        if (isVisible)
        {
            await Enable(camera);
        }
        else
        {
            await Disable(camera);
        }

        // Written even when Enable or Disable skipped the camera call, so the map ends matching
        // the requested state.
        cameras[camera] = isVisible;
    }
}
