/*
 * A tree item whose checkbox writes its visibility model and then passes the model's identifier
 * and new value to the callback, when one was given.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class IdTreeItem
{
    public IdTreeItem(DatasetVisibilityModel<IId> model, string name, string iconClass, int? fillColour, Action onChanged, Action<IId, bool> setValue)
        : base(name, iconClass, fillColour, onChanged)
    {
        _model = model;
        this.setValue = setValue;
    }

    public override void SetValue(bool value)
    {
        _model.IsVisible = value;
        setValue?.Invoke(_model.Identifier, value);
    }
}
