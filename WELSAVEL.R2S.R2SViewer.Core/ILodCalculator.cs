/*
 * Sets a view's level of detail under a cancellation token.
 */
using System.Threading;

namespace WELSAVEL.R2S.R2SViewer.Core;

public interface ILodCalculator
{
    void SetLevelOfDetail(IView view, CancellationToken ct);
}
