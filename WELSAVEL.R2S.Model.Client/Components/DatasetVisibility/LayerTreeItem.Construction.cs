/*
 * A tree item for a viewer layer, with no fill colour. Ticking it only sets the layer model's
 * visibility and calls no callback of its own.
 */
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility
{
    public partial class LayerTreeItem
    {
        public LayerTreeItem(DatasetVisibilityModel<Layer> model, string name, string iconClass, Action onChanged)
            : base(name, iconClass, null, onChanged)
        {
            _model = model;
        }

        public override void SetValue(bool value)
        {
            _model.IsVisible = value;
        }
    }
}
