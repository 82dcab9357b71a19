/*
 * Creates field-of-view hotspot drawables for a ThreeCS instance, passing scale, draw distance and
 * target scene to the creation routine.
 */
using System.Threading.Tasks;
using ThreeCS;

namespace WELSAVEL.R2S.R2SViewer.ThreeCS.Drawables
{
    public partial class FovHotspotDrawableFactory
    {
        public FovHotspotDrawableFactory(Three three)
        {
            this.three = three;
            Three = three;
        }

        public Task<FovHotspotDrawable> CreateDrawableFor(float scale, float drawDistance, Scene targetScene)
        {
            return Create(scale, drawDistance, targetScene);
        }

        /// <summary>
        /// Puts an object of the marker in the marker's layer.
        /// </summary>
        private static void ConfigureObject(Object3DBase item)
        {
            // Set takes a layer number, so the layer value is cast to int.
            item.Layers.Set((int)layer);
        }
    }
}
