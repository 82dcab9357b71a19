/*
 * Contract for objects refreshed from a view and the current simulation time.
 */
using System.Threading.Tasks;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public interface IUpdateable
{
    Task Update(IView view, SimulationTime time);
}
