namespace WELSAVEL.R2S.Model.DataTransfer.Constants;

/// <summary>
/// The unit lengths are shown in. It has no value 0, so that a unit not yet chosen fails [MustBeSelected].
/// </summary>
public enum DisplayMeasurementUnit
{
    /// <summary>
    /// Feet is 2 and English is 3. Inserting a member shifts them.
    /// </summary>
    Meters = 1,
    Feet,
    English
}
