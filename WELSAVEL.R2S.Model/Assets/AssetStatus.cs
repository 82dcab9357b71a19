namespace WELSAVEL.R2S.Model.Assets
{
    /// <summary>
    /// Whether data that belongs to an asset (such as its aligned point cloud) can be used.
    /// </summary>
    public enum AssetStatus
    {
        /// <summary>
        /// This is the enum's default value, so the status reads Unknown until something sets it.
        /// </summary>
        Unknown,
        Unavailable,
        Available,
    }
}
