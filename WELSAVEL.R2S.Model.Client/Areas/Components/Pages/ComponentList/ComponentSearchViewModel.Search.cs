/*
 * Fills in the component search view model's hooks: its page title, a text filter on each
 * component's display name, and loading of the unfiltered list.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList
{
    public partial class ComponentSearchViewModel
    {
        protected override string GetPageTitle() => ModelClientStrings.Components;

        /// <summary>
        /// With no match function there is no predicate, so null is returned.
        /// </summary>
        protected override Func<ComponentOverviewViewModel, bool>? GetSearchCriteriaPredicate(Func<string?, bool>? matchesFunc) =>
            matchesFunc is null ? null : component => matchesFunc(component.DisplayName);

        protected override async Task<IEnumerable<ComponentOverviewViewModel>?> GetUnfilteredItemsAsync() => await GetComponents();
    }
}
