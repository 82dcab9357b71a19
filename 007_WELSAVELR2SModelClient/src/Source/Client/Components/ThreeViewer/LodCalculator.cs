using WELSAVEL.R2S.R2SViewer.ThreeCS.Modules;
using WELSAVEL.R2S.R2SViewer.Core.Inputs;
using WELSAVEL.R2S.R2SViewer.Core;
using ThreeSharp;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer
{
    public class LodCalculator : ILodCalculator
    {
        /// <summary>
        /// The viewer used for calculations
        /// </summary>
        public ThreeViewer Viewer { get; }

        /// <summary>
        /// The viewer to used for calculation
        /// </summary>
        private readonly ThreeViewer viewer;
    }
}
