using WELSAVEL.R2S.R2SViewer.Core;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility
{
    public class LayerTreeItem : DatasetTreeItemBase
    {
        private readonly DatasetVisibilityModel<Layer> _model;

        public DatasetVisibilityModel<Layer> Model => _model;

        public override int Id => _model.Identifier.Id;

        public override bool IsChecked => _model.IsVisible;
    }
}
