/*
 * Four filter limits: the current minimum and maximum, and the original lower and upper limits.
 */
namespace WELSAVEL.R2S.Model
{
	public partial class SpaceTimePointFilterSettings
	{
		public SpaceTimePointFilterSetting FilterMinUS { get; set; }

		public SpaceTimePointFilterSetting FilterMaxUS { get; set; }

		public SpaceTimePointFilterSetting OriginalLowerLimitUS { get; set; }

		public SpaceTimePointFilterSetting OriginalUpperLimitUS { get; set; }
	}
}
