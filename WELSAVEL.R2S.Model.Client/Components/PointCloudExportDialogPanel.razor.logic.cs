/*
 * True only when there is a viewer, it has a view, and that view has a position.
 */
namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PointCloudExportDialogPanel : ComponentBase
{
    public partial bool HasPosition => Viewer?.View?.Position is not null;
}
