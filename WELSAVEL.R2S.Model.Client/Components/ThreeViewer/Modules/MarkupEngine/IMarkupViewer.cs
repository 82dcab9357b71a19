/*
 * Gives read-only access to a ViewerMarkupEngine instance.
 */
namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MarkupEngine;

interface IMarkupViewer
{
    public ViewerMarkupEngine ViewerMarkupEngine { get; }
}
