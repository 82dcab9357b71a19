namespace WELSAVEL.R2S.Model
{
    public partial class Project
    {
        /// <summary>
        /// Tells the listeners that the visual settings have been changed in place.
        /// </summary>
        public void NotifyVisualSettingsChanged() => visualSettingsChanged?.Invoke(this, EventArgs.Empty);
    }
}
