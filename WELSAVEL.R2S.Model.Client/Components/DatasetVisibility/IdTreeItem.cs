/*
 * Adapts an IId visibility model into a tree item.
 */
using System;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class IdTreeItem : DatasetTreeItemBase
{
    private readonly DatasetVisibilityModel<IId> _model;

    private Action<IId, bool> setValue;

    public DatasetVisibilityModel<IId> Model => _model;

    /// <summary>
    /// Id takes the first element of the key lookup result.
    /// </summary>
    public override int Id => _model.Identifier.TryToGetKeyForGuid().Item1;

    /// <summary>
    /// The check state mirrors IsVisible.
    /// </summary>
    public override bool IsChecked => _model.IsVisible;
}
