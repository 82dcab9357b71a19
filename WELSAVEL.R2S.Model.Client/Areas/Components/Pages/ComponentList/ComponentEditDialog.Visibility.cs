/*
 * Opens the dialog for a component, and hides it by clearing IsVisible and re-rendering.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;

public partial class ComponentEditDialog
{
	public Task ShowAsync(ComponentId componentId) => Show(componentId);

	public void Hide()
	{
		IsVisible = false;
		StateHasChanged();
	}
}
