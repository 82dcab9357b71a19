using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model
{
    public partial class TagHotspot
    {
        /// <summary>
        /// The tag the hotspot stands for.
        /// </summary>
        public ValueTask<Tag> GetTargetTag() => GetSubstantiatedTag();
    }
}
