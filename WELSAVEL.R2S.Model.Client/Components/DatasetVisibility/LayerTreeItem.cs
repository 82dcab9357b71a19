/*
 * Adapts a Layer visibility model into a tree item.
 */
using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility
{
    public partial class LayerTreeItem : DatasetTreeItemBase
    {
        private readonly DatasetVisibilityModel<Layer> _model;

        public DatasetVisibilityModel<Layer> Model => _model;

        /// <summary>
        /// Id is the layer value cast to int.
        /// </summary>
        public override int Id => (int)_model.Identifier;

        /// <summary>
        /// The check state mirrors IsVisible.
        /// </summary>
        public override bool IsChecked => _model.IsVisible;
    }
}
