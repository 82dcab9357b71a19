/*
 * Enables, disables, sets or toggles a camera's numbered layers, singly or all together.
 */
namespace WELSAVEL.R2S.R2SViewer.Core.Cameras;

public interface IR2SLayers
{
    Task EnableAll();

    Task DisableAll();

    Task Enable(int layer);

    Task Disable(int layer);

    void Set(int layer);

    Task Toggle(int layer);
}
