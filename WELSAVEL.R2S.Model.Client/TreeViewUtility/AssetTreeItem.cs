/*
 * Wraps a structure folder item as a tree node. It holds the node's parent, children, icon class,
 * and its expanded, selected and loaded flags. It picks an SVG icon from the asset type and the
 * project's cached asset classes.
 */
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Assets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELSAVEL.R2S.Model.Client.TreeViewUtility;

public partial class AssetTreeItem : ITreeItem
{
    private readonly IStructureFolderItem item;
    private ITreeItem parentTreeItem;
    private string iconClass;
    private bool expanded;
    private IList<ITreeItem> items;
    private bool childrenLoaded;
    private bool selected;
    private ProjectAssetClassIconCache projectAssetClassIconCache;

    public IStructureFolderItem Item => item;

    public ITreeItem ParentTreeItem
    {
        get => parentTreeItem;
        set => parentTreeItem = value;
    }

    public StructureFolderAsset Asset => Item?.Asset;

    /// <summary>
    /// Uses the asset id when the item carries an asset, else the item's own Id.
    /// </summary>
    public int Id => Item?.Asset?.AssetId.Value ?? Item.Id;

    public int Count
    {
        // Adds up each child's own Count; Items must be non-null, as Sum throws on a null source.
        get { return Items.Sum(x => x.Count); }
    }

    public string Name => Item.Name;

    public string TreeDisplayName => Item.DisplayName;

    public string IconClass
    {
        get => iconClass;
        set => iconClass = value;
    }

    public bool Expanded
    {
        get => expanded;
        set => expanded = value;
    }

    public bool HasChildren => Item.HasChildren;

    public IList<ITreeItem> Items
    {
        get => items;
        set => items = value;
    }

    public bool AreChildrenLoaded => childrenLoaded;

    public bool IsSelected
    {
        get => selected;
        set => selected = value;
    }

    /// <summary>
    /// Reads the project's entry from the cache by indexer, so that project must already be loaded
    /// there or the lookup throws; with no cache attached, null is passed instead.
    /// </summary>
    public string SvgResource => TreeHelper.GetSvgResource(Asset.AssetType.Value, projectAssetClassIconCache?.ProjectAssetClassLookup[Asset.ProjectId.Value]);
}
