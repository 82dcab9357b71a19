/*
 * Renders the prompt service's current dialog and turns error events into error dialogs: it
 * subscribes to both services on initialisation, re-renders when the dialog changes, passes the
 * chosen button back to the service, and maps icons and button styles to CSS classes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Core.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Services;

namespace WELSAVEL.R2S.Core.Client.Dialogs;

/// <summary>
/// Shows the message boxes of <see cref="PromptDialogService"/> and the errors of <see cref="ErrorService"/>.
/// </summary>
public partial class PromptDialog : ComponentBase, IDisposable
{
	[Inject] protected PromptDialogService PromptDialogService { get; set; }

	[Inject] protected ErrorService ErrorService { get; set; }

	[Inject] private IStringLocalizer<CoreClientStrings> Loc { get; set; }

	protected DialogProperties Dialog => PromptDialogService.CurrentDialog;

	protected override void OnInitialized()
	{
		PromptDialogService.CurrentDialogChanged += PromptDialogService_CurrentDialogChanged;
		ErrorService.OnError += ErrorService_OnError;
	}

	/// <summary>
	/// InvokeAsync puts StateHasChanged on the renderer's context, since the event may be raised
	/// from another one.
	/// </summary>
	private async void PromptDialogService_CurrentDialogChanged(object sender, EventArgs e)
	{
		await InvokeAsync(StateHasChanged);
	}

	private async void ErrorService_OnError(object sender, Utility.ErrorEventArgs e)
	{
		// An error waits its turn behind any open dialog, because the service shows one dialog at
		// a time.
		await PromptDialogService.ShowErrorMessageBoxAsync(e.Title, e.Message);
	}

	protected void Close(DialogResult result)
	{
		PromptDialogService.Close(result);
	}

	/// <summary>
	/// Info and Information share a value, so both take the default info icon.
	/// </summary>
	protected static string GetIconClass(DialogIcon icon) => icon switch
	{
		DialogIcon.Success => "fa-solid fa-circle-check text-success",
		DialogIcon.Question => "fa-solid fa-circle-question text-primary",
		DialogIcon.Warning => "fa-solid fa-triangle-exclamation text-warning",
		DialogIcon.Error => "fa-solid fa-circle-exclamation text-danger",
		_ => "fa-solid fa-circle-info text-info"
	};

	protected static string GetButtonClass(DialogButtonClass buttonClass) =>
		buttonClass == DialogButtonClass.Danger ? "btn btn-danger" : "btn btn-primary";

	/// <summary>
	/// Detaches both handlers so the services stop calling into this component once it is gone.
	/// </summary>
	public void Dispose()
	{
		PromptDialogService.CurrentDialogChanged -= PromptDialogService_CurrentDialogChanged;
		ErrorService.OnError -= ErrorService_OnError;
	}
}
