namespace WELSAVEL.R2S.Model.Client.Areas.Measurements
{
    /// <summary>
    /// Where a measurement is in its making.
    /// </summary>
    public enum MeasurementState
    {
        /// <summary>
        /// Values run from no measurement, through placing, to complete, in that order.
        /// </summary>
        None,
        Placing,
        Complete,
    }
}
