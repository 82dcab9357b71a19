using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Assets;

namespace WELSAVEL.R2S.Model.Client.Components;

public partial class LocationDisplay
{
    /// <summary>
    /// The distance of the asset from the source position; assets without a position come last.
    /// </summary>
    private double DistanceFromSource(TaggedAsset asset) =>
        asset.Position is { } position && SourcePosition is { } source ? Vector3D.Distance(position, source) : double.MaxValue;
}
