namespace WELSAVEL.R2S.Model.Client.Areas.Tags.Components
{
    public partial class TagLinks
    {
        /// <summary>
        /// Points the search at the links of the shown tag.
        /// </summary>
        private void Initialise()
        {
            // Must run before SearchAsync, which searches for this tag in this project.
            ViewModel.TagId = TagId;
            ViewModel.Project = CurrentProject;
        }
    }
}
