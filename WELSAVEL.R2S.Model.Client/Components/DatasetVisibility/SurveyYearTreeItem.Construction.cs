/*
 * A tree item for a survey year, with no fill colour, keeping the year it groups.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility
{
    public partial class SurveyYearTreeItem
    {
        public SurveyYearTreeItem(int surveyYear, string name, string iconClass, Action onChanged)
            : base(name, iconClass, null, onChanged)
        {
            _surveyYear = surveyYear;
        }
    }
}
