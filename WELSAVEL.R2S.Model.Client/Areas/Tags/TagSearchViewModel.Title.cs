/*
 * Gives the tag search page its localised title.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Tags;

public partial class TagSearchViewModel
{
    protected override string GetPageTitle() => ModelClientStrings.Tags;
}
