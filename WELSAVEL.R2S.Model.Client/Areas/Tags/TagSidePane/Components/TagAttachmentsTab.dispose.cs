/*
 * Gives the attachments tab a Dispose method that releases nothing.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagAttachmentsTab
{
    public void Dispose()
    {
    }
}
