namespace WELSAVEL.R2S.Model
{
	public partial class SpaceTimePointFilterSettings
	{
		/// <summary>
		/// The settings that filter the points by time (those of the viewer's view mode switcher).
		/// </summary>
		public object TimeFilterSettings { get; set; }

		/// <summary>
		/// The settings that filter the points by distance (those of the hotspot range panel).
		/// </summary>
		public object SpaceFilterSettings { get; set; }
	}
}
