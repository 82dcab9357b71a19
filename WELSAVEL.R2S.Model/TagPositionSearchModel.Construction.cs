namespace WELSAVEL.R2S.Model
{
	public partial record TagPositionSearchModel
	{
		/// <summary>
		/// Leaves every property at its default, with IsSelected and HasAttachment false.
		/// </summary>
		public TagPositionSearchModel()
		{
		}

		/// <summary>
		/// The search record of a tag found around a position.
		/// </summary>
		public TagPositionSearchModel(TagHotspot tagHotspot)
		{
			// Copies the display fields from the hotspot. IsSelected and HasAttachment are not
			// copied and stay false.
			TagId = tagHotspot.TagId;
			TagDatasetId = tagHotspot.TagDatasetId;
			Name = tagHotspot.Name;
			Description = tagHotspot.Description;
			BadgeColour = tagHotspot.BadgeColour;
			BadgeText = tagHotspot.BadgeText;
			Position = tagHotspot.Position;
		}
	}
}
