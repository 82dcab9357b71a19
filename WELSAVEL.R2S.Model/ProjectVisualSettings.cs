/*
 * Plain settings holder with freely settable radius and flag values, plus one computed check
 * against the default range.
 */
namespace WELSAVEL.R2S.Model
{
    public class ProjectVisualSettings
    {
        public double AssetHotspotRadius { get; set; }
        public double TagHotspotRadius { get; set; }
        public double TagSearchRadius { get; set; }
        public bool SplatHasMesh { get; set; }
        public double DefaultHotspotRange { get; set; }
        /// <summary>
        /// Compares doubles exactly, so a radius of 2.0000001 against a default of 2 reads as not
        /// default.
        /// </summary>
        public bool IsHotspotRadiusDefault => AssetHotspotRadius == DefaultHotspotRange;
    }
}
