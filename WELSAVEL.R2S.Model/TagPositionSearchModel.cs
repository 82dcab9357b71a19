using System;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Tags.Interface;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;

#nullable enable
namespace WELSAVEL.R2S.Model
{
	/// <summary>
	/// Simple search record returned to a user when they pick and datatag.
	/// </summary>
	public partial record TagPositionSearchModel : ITagCard
	{
		#region Properties
		/// <summary>
		/// The unique Id of the datatag.
		/// This is nullable.
		/// </summary>
		public TagId? TagId { get; set; }

		/// <summary>
		/// Nullable. The unique Id of the Tag Dataset that should be this instance of wrapper to Tag and Dataset Hotspot metadata.
		/// </summary>
		public TagDatasetId? TagDatasetId { get; set; }

		/// <summary>
		/// The name of the datatag.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Nullable. ARGB hotspot badge overlay colour. If NULL is returned then the Tag colour setting should be resolved.
		/// </summary>
		public int? BadgeColour { get; set; }

		/// <summary>
		/// Nullable. Badge text to be overlaid on the underlying Hotspot. If NULL is returned then the Tag Badge setting should be resolved.
		/// </summary>
		public string BadgeText { get; set; }

		/// <summary>
		/// Indicates whether the user has specified the tag as 'Selected' via the UI. 
		/// This propagates to the user interface.
		/// </summary>
		public bool IsSelected { get; set; }

		/// <summary>
		/// Where the datatag is.
		/// </summary>
		public WELSAVEL.R2S.Core.DataTransfer.Vector3D? Position { get; set; }
		#endregion Properties

		#region ITagCard
		/// <summary>
		/// The long form description of the tag
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Indicates whether this tag has one or more attachments.
		/// </summary>
		public bool HasAttachment { get; set; }
		#endregion
	}
}
