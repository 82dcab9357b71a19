/*
 * Exposes a settable Three instance from the ThreeCS namespace.
 */
using ThreeCS;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

public interface IThreeSource
{
    public Three Three { get; set; }
}
