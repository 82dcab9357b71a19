using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;


namespace WELSAVEL.R2S.Model
{
	/// <summary>
	/// Simple search record returned to a user when they query hotspots which are wired to assets within a tag dataset.
	/// I.e picking an asset from the file system library to search for hotspots.
	/// </summary>
	public class TagDatasetName
	{
		#region Properties

		/// <summary>
		/// Nullable. The unique Id of this tag dataset.
		/// </summary>
		public TagDatasetId? TagDatasetId { get; set; }

		/// <summary>
		/// The name this tag dataset.
		/// </summary>
		public string Name { get; set; }

		
		/// <summary>
		/// The datatype of underlying datasets.
		/// i.e Audio, Video, Multspectral...
		/// </summary>
		public DatasetType? DatasetType { get; set; }
		

		/// <summary>
		/// Indicates whether this value is shown by default.
		/// Drawing and Id search settings.
		/// </summary>
		public bool IsShownByDefault { get; set; }

		#endregion Properties

	}
}
