/*
 * Disposing detaches the view-mode handler from the view that the toolbar follows.
 */
namespace WELSAVEL.R2S.Model.Client.Components.Navigation;

public partial class ViewTypeToolbar
{
    public void Dispose()
    {
        attachViewLoadEventHandler(false);
    }
}
