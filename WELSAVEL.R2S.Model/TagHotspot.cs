using System;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags;


namespace WELSAVEL.R2S.Model
{
	/// <summary>
	/// Model Struct containing the Tag attributes required to hydrate an overlaid object
	/// </summary>
	public partial class TagHotspot : IHotspot
	{
		/// <summary>
		/// Set only by the constructor. GetSubstantiatedTag uses it to reach the tag source and
		/// does not check it for null.
		/// </summary>
		private readonly IProjectContext projectContext;

		#region Properties
		/// <summary>
		/// Project Id
		/// </summary>
		public ProjectId? ProjectId { get; set; }

		/// <summary>
		/// Nullable. The unique Id of the Tag Hotspot that should be this instance of wrapper to Tag and Dataset Hotspot metadata.
		/// </summary>
		public TagHotspotId? TagHotspotId { get; set; }

		/// <summary>
		/// Nullable. The unique Id of the Tag that should be this instance of wrapper to Tag and Dataset Hotspot metadata.
		/// </summary>
		public TagId? TagId { get; set; }

		/// <summary>
		/// Nullable. The unique Id of the Tag Dataset that should be this instance of wrapper to Tag and Dataset Hotspot metadata.
		/// </summary>
		public TagDatasetId? TagDatasetId { get; set; }

		/// <summary>
		/// Nullable. The unique Id of the parent Asset of this hotspot.
		/// </summary>
		public AssetId? ParentAssetId { get; set; }

		/// <summary>
		/// The name of the underlying Tag. This may be overridden.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// An overridden name of this tag when appearing on the Asset provided by it's TagDatasetId. This is an optional override.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Nullable. ARGB hotspot badge overlay colour. If NULL is returned then the Tag colour setting should be resolved.
		/// </summary>
		public int? BadgeColour { get; set; }

		/// <summary>
		/// Nullable. Badge text to be overlaid on the underlying Hotspot. If NULL is returned then the Tag Badge setting should be resolved.
		/// </summary>
		public string BadgeText { get; set; }

		/// <summary>
		/// Nullable. Horizontal location co-ordinate for this hotspot on the Tag Dataset.
		/// </summary>
		public double? XOrPan { get; set; }

		/// <summary>
		/// Nullable. Vertical location co-ordinate for this hotspot on the Tag Dataset.
		/// </summary>
		public double? YOrTilt { get; set; }

		#endregion

		#region Lazy loading
        /// <summary>
        /// Asks the project's tag source on every call and does not store the tag on this hotspot.
        /// Returning a ValueTask lets GetTargetTag hand the result straight on without awaiting it.
        /// </summary>
        public async ValueTask<Tag> GetSubstantiatedTag()
        {
			// Without a TagId there is nothing to load. This throws before the context is touched,
			// and the exception carries no message.
			if (TagId is null)
				throw new InvalidOperationException();

			// The check above makes TagId non-null, so Value unwraps it without throwing.
			return await this.projectContext.Tags.GetTag(TagId.Value);
        }
        #endregion


    }
}
