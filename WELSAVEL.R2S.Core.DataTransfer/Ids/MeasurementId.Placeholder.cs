namespace WELSAVEL.R2S.Core.DataTransfer.Ids;

public readonly partial struct MeasurementId
{
    /// <summary>
    /// The id of a measurement that is not saved yet.
    /// </summary>
    public static MeasurementId Placeholder => new(-1);
}
