/*
 * Static class with a static read-only float field, drawStep.
 */
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer;

static class LayerDrawDistanceHelper
{
    private static readonly float drawStep;
}
