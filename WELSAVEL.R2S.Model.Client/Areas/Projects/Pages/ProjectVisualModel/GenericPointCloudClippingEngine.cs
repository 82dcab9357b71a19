/*
 * Declares empty event arguments for a clipping-area update.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public class GenericPointCloudClippingEngine
{
    public class ClippingAreaUpdatedArgs : EventArgs
    {
    }
}
