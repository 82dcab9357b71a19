/*
 * Gives the tag general page its view model, injected by the framework.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit;

public partial class TagEditGeneralPage
{
    [Inject]
    public TagEditGeneralViewModel ViewModel { get; set; } = null!;
}
