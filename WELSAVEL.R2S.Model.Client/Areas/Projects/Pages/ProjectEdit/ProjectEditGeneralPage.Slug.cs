using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit;

public partial class ProjectEditGeneralPage
{
    /// <summary>
    /// Sets the title of a new project and the slug of its address made from it.
    /// </summary>
    private void UpdateSlug(string title)
    {
        ViewModel.Item.Title = title;
        // Setting Slug also sets Item.UrlSlug. A title with no letter or digit, such as "--",
        // clears both.
        ViewModel.Slug = title?.Any(char.IsLetterOrDigit) == true ? UrlSlug.FromString(title).Value : null;
    }
}
