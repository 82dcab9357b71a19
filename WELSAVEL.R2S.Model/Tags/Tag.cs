using System;
using System.Collections.Generic;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;
using WELSAVEL.R2S.Model.Tags.Interface;


namespace WELSAVEL.R2S.Model.Tags
{
	/// <summary>
	/// A datatag with its hierarchy, badge, location and audit details.
	/// </summary>
	public partial class Tag : ITagCard
	{
		/// <summary>
		/// Set once by the constructor and used for every metadata load.
		/// </summary>
		private readonly IProjectContext context;

		#region Properties

		/// <summary>
		/// Nullable. The unique Id of the datatag.
		/// </summary>
		public TagId? TagId { get; set; }

		/// <summary>
		/// Set apart from TagId; Id reads TagId, not this, so nothing keeps the two in step.
		/// </summary>
		public int? TagIntId { get; set; }

		public Guid? ResourceId { get; set; }

		public ProjectId? ProjectId { get; set; }

		/// <summary>
		/// Nullable. The unique Id of the Tag Dataset this datatag belongs to.
		/// </summary>
		public TagDatasetId? TagDatasetId { get; set; }

		/// <summary>
		/// Set apart from TagDatasetId; nothing here keeps the two in step.
		/// </summary>
		public int? TagDatsetIntId { get; set; }

		/// <summary>
		/// The name of the datatag.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The long form description of the tag
		/// </summary>
		public string Description { get; set; }

		public bool IsArchived { get; set; }

		public string SpatialCoordinateSource { get; set; }

		public DateTime? CreatedUtc { get; set; }

		public DateTime? LastUpdatedUtc { get; set; }

		/// <summary>
		/// Badge text to be overlaid on the underlying Hotspot.
		/// </summary>
		public string BadgeText { get; set; }

		/// <summary>
		/// Nullable. ARGB hotspot badge overlay colour.
		/// </summary>
		public int? BadgeColour { get; set; }

		public byte[] RowVersion { get; set; }

		public string Url { get; set; }

		public double? XOrPan { get; set; }

		public double? YOrTilt { get; set; }

		/// <summary>
		/// ReconstituteFullPath uses only the parent and grandparent, skipping missing names:
		/// grandparent "A", no parent, name "C" gives "A.C". HasGreatGrandparent tells when more
		/// lies above.
		/// </summary>
		public TagName ParentTag { get; set; }

		public TagName GrandparentTag { get; set; }

		public bool HasGreatGrandparent { get; set; }

		public IList<TagChild> Children { get; set; }

		public IList<AnnotationChild> Annotations { get; set; }

		/// <summary>
		/// Indicates whether this tag has one or more attachments.
		/// </summary>
		public bool HasAttachment { get; set; }

		#endregion Properties
	}
}
