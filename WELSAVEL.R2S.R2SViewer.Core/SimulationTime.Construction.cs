/*
 * Pairs a point in simulated time with the time elapsed since the previous update.
 */
namespace WELSAVEL.R2S.R2SViewer.Core;

public partial struct SimulationTime
{
    public SimulationTime(TimeSpan time, TimeSpan timeSinceLastUpdate)
    {
        Time = time;
        TimeSinceLastUpdate = timeSinceLastUpdate;
    }
}
