/*
 * Gives the pane an empty Dispose that releases nothing.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Annotations;

public partial class AnnotationsSidePane
{
    public void Dispose()
    {
    }
}
