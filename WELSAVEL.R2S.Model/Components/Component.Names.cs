namespace WELSAVEL.R2S.Model.Components
{
    public partial class Component
    {
        /// <summary>
        /// Returns Name unchanged, with no trimming or extension removal, unlike Asset.CleanName.
        /// </summary>
        public string DisplayName => Name;

        /// <summary>
        /// The name of the component's file among the project's resources.
        /// </summary>
        public string ResourceName => FileName;
    }
}
