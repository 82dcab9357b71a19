using System;
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

/// <summary>
/// A record, so two items with equal members compare equal. Defaults are omitted: IsAsset false, Id
/// 0, ChildItemCount 0 and a null AssetType are not written, so an item without IsAsset reads back
/// as a folder.
/// </summary>
[DataContract]
public record StructureFolderItemDto
{
	/// <summary>
	/// Id of the folder or asset.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	public int Id { get; init; }

	/// <summary>
	/// Name of the asset.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	public string Name { get; init; }

	/// <summary>
	/// The number of child items in the folder
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	public int ChildItemCount { get; init; }

	/// <summary>
	/// True if this Item is an asset and false if it is folder.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	public bool IsAsset { get; init; }

	/// <summary>
	/// Type of the asset if this item is an Asset.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	public AssetType? AssetType { get; init; }

	/// <summary>
	/// If this item is an asset, this is the asset class id for it.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	public AssetClassId AssetClassId { get; init; }
}
