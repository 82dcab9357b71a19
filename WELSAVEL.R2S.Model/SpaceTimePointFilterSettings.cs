namespace WELSAVEL.R2S.Model
{
	public partial class SpaceTimePointFilterSettings
	{

		/// <summary>
		/// The properties here are plain auto-properties, so setting them never raises this event;
		/// subscribers learn nothing from those setters.
		/// </summary>
		public event System.EventHandler<System.EventArgs> OnSpaceTimePointFilterSettingsChanged;

		#region Properties

		/// <summary>
		/// Indicates whether the archive gallery is visible.
		/// </summary>
		public bool ArchiveGalleryVisible { get; set; }

		/// <summary>
		/// Date and time of the target for historical views.
		/// </summary>
		public System.DateTime TargetDateTime { get; set; }

		/// <summary>
		/// Indicates whether the filter is enabled.
		/// </summary>
		public bool IsEnabled { get; set; }

		#endregion Properties

	}
}
