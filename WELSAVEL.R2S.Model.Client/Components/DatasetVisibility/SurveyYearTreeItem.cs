/*
 * Groups child tree items under one survey year and derives the group's check state from those
 * children.
 */
using System.Linq;

namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility
{
    public partial class SurveyYearTreeItem : DatasetTreeItemBase
    {
        private readonly int _surveyYear;

        public int SurveyYear => _surveyYear;

        public override int Id => _surveyYear;

        public override bool IsChecked => Items.All(item => item.IsChecked);

        /// <summary>
        /// This is true only for a mix of children, such as one checked and one unchecked. With no
        /// children both Any calls are false, while IsChecked is true because All holds on an empty
        /// list.
        /// </summary>
        public override bool IsIndeterminate => Items.Any(item => item.IsChecked) && Items.Any(item => !item.IsChecked);

        /// <summary>
        /// The value is pushed to each child, so both derived states follow on their next read.
        /// </summary>
        public override void SetValue(bool value)
        {
            foreach (var item in Items)
                item.SetValue(value);
        }
    }
}
