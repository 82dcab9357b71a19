/*
 * Builds the dialog's view model around a caller of the component service. Properties set through
 * SetPropertyStateHasChanged store the value and then raise StateHasChanged, so the dialog can
 * re-render.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;

public partial class ComponentEditDialogViewModel
{
	public ComponentEditDialogViewModel(ServiceCaller<IComponentService> componentServiceProxy)
	{
		this.componentServiceProxy = componentServiceProxy;
	}

	/// <summary>
	/// Raised when a property the dialog shows has changed.
	/// </summary>
	public event EventHandler? StateHasChanged;

	private void SetPropertyStateHasChanged<T>(out T field, T value)
	{
		field = value;
		StateHasChanged?.Invoke(this, EventArgs.Empty);
	}
}
