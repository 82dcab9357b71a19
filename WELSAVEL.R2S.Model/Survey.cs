/*
 * Holds a survey's identifiers, name and date, where each identifier and the date may be null.
 */
using System;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;


namespace WELSAVEL.R2S.Model
{
	/// <summary>
	/// Represents a survey collection any number of datasets.
	/// </summary>
	public partial class Survey
	{
		private readonly IProjectContext projectContext;

		#region Properties

		public SurveyId? SurveyId { get; set; }

		public Guid? ResourceId { get; set; }

		public ProjectId? ProjectId { get; set; }

		public string Name { get; set; }

		public DateTime? Date { get; set; }

		/// <summary>
		/// Get-only with no initializer here, so it can be assigned only in a constructor.
		/// </summary>
		public int SurveyYear { get; }

		#endregion Properties
	}
}
