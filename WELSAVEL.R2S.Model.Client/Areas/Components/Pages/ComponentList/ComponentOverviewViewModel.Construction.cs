/*
 * Wraps a single component so that the component list can show it.
 */
using WELSAVEL.R2S.Model.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;

public partial class ComponentOverviewViewModel
{
	public ComponentOverviewViewModel(Component component)
	{
		this.component = component;
	}
}
