/*
 * Carries the simulation's total time and the time since the last update as public fields; Zero
 * sets both to TimeSpan.Zero.
 */
namespace WELSAVEL.R2S.R2SViewer.Core;

public partial struct SimulationTime
{
    public static readonly SimulationTime Zero = new SimulationTime
    {
        Time = TimeSpan.Zero,
        TimeSinceLastUpdate = TimeSpan.Zero,
    };

    public TimeSpan Time;
    public TimeSpan TimeSinceLastUpdate;
}
