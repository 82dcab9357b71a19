namespace WELSAVEL.R2S.Model;

/// <summary>
/// One limit of the space-time point filter: whether it applies, and how far below and above it points are kept.
/// </summary>
public class SpaceTimePointFilterSetting
{
    public byte[]? RowVersion { get; set; }

    /// <summary>
    /// When false, the limit does not apply, though NegativeLimit and PositiveLimit keep their
    /// values.
    /// </summary>
    public bool LimitActive { get; set; }

    public double NegativeLimit { get; set; }

    public double PositiveLimit { get; set; }
}
