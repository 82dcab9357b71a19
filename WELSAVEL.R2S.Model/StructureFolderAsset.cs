using System;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;


namespace WELSAVEL.R2S.Model
{
	/// <summary>
	/// Wraps the pieces of information displayed about an asset in the gallery without the asset being retrieved in its entirety.
	/// (That would mean dragging the header image data.)
	/// It is intended that this type can be directly backed by a single database view (clause with few joins.)
	///
	/// so a gallery can be populated rapidly
	/// </summary>
	public partial class StructureFolderAsset : IStructureFolderItem
	{
		/// <summary>
		/// Read by ProjectId with a null check, but by GetSubstantiatedFolderAsset without one.
		/// </summary>
		private readonly IProjectContext projectContext;

		#region Properties

		public StructureFolder ParentFolder { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// The number of associated summaries.
		/// </summary>
		public int ChildItemCount { get; set; }

		/// <summary>
		/// The safely short internal id of this asset.
		/// </summary>
		public int Id
		{
			get;
			set;
		}

		/// <summary>
		/// Has no setter and is set only by the constructor, unlike Id, which can be reassigned
		/// later.
		/// </summary>
		public AssetId AssetId { get; }

		/// <summary>
		/// Indicates whether the asset is stored as a URL stub or as a complete data blob.
		/// </summary>
		public AssetType? AssetType { get; set; }

		/// <summary>
		/// As shuttled from the server.
		/// </summary>
		public AssetClassId? AssetClassId { get; set; }

		#endregion

        #region Lazy Loaded components


		/// <summary>
		/// The asset summary may be returned as a minimal asset with just enough information to render in the UI, this method retrieves the complete asset.
		/// </summary>
		public async Task<Asset> GetSubstantiatedFolderAsset()
		{
			// Calls the asset source on every call and does not keep the result on this summary. A
			// null project context throws here, unlike ProjectId.
			var result = await projectContext.Assets.GetById(this.AssetId);

			return result;
		}

		#endregion

	}
}
