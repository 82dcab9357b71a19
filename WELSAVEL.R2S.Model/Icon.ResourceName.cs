namespace WELSAVEL.R2S.Model
{
    public partial class Icon
    {
        /// <summary>
        /// The name the icon is stored and fetched under.
        /// </summary>
        public string ResourceName => Name;

        /// <summary>
        /// The older name of <see cref="ResourceName"/>.
        /// </summary>
        public string Reference => Name;
    }
}
