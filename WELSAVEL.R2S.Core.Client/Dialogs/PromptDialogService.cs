/*
 * Serialises message boxes: ShowAsync waits on a one-slot gate, publishes the dialog through
 * CurrentDialog and CurrentDialogChanged, then waits for Close to complete the pending result; the
 * typed helpers build DialogProperties and reduce the result to a bool.
 */
namespace WELSAVEL.R2S.Core.Client.Dialogs;

/// <summary>
/// Shows message boxes through the <see cref="PromptDialog"/> of the layout, one at a time, and returns the button the user chose.
/// </summary>
public class PromptDialogService
{
	/// <summary>
	/// One slot, so a second ShowAsync waits until the first dialog is closed.
	/// </summary>
	private readonly SemaphoreSlim dialogGate = new(1, 1);
	/// <summary>
	/// Completed by Close; a new one is made for each dialog.
	/// </summary>
	private TaskCompletionSource<DialogResult> pendingResult;

	public event EventHandler CurrentDialogChanged;

	public DialogProperties CurrentDialog { get; private set; }

	public async Task Show(string title, string message, DialogIcon icon, DialogButtonType buttonType, Action<DialogResult> callback)
	{
		var result = await ShowAsync(new DialogProperties { Title = title, Message = message, Icon = icon, ButtonType = buttonType });

		callback?.Invoke(result);
	}

	public async Task<bool> ShowWarningMessageBoxAsync(string title, string message, string confirmButtonText = null, DialogButtonClass confirmButtonClass = DialogButtonClass.Primary)
	{
		var result = await ShowAsync(new DialogProperties
		{
			Title = title,
			Message = message,
			Icon = DialogIcon.Warning,
			ButtonType = DialogButtonType.OkCancel,
			ConfirmButtonText = confirmButtonText,
			ConfirmButtonClass = confirmButtonClass
		});

		// Cancel, or any result other than Ok, gives false.
		return result == DialogResult.Ok;
	}

	public async Task<bool> ShowErrorMessageBoxAsync(string title, string message)
	{
		var result = await ShowAsync(new DialogProperties { Title = title, Message = message, Icon = DialogIcon.Error, ButtonType = DialogButtonType.Ok });

		return result == DialogResult.Ok;
	}

	public async Task<bool> ShowInformationMessageBoxAsync(string title, string message)
	{
		var result = await ShowAsync(new DialogProperties { Title = title, Message = message, Icon = DialogIcon.Info, ButtonType = DialogButtonType.Ok });

		return result == DialogResult.Ok;
	}

	public async Task<bool> ShowQuestionMessageBoxAsync(string title, string message)
	{
		var result = await ShowAsync(new DialogProperties { Title = title, Message = message, Icon = DialogIcon.Question, ButtonType = DialogButtonType.YesNo });

		// Only Yes gives true.
		return result == DialogResult.Yes;
	}

	public async Task<DialogResult> ShowAsync(DialogProperties dialog)
	{
		await dialogGate.WaitAsync();

		try
		{
			// Asynchronous continuations keep Close from running the clean-up, and the next
			// waiting dialog, inline inside its own call.
			pendingResult = new TaskCompletionSource<DialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);
			CurrentDialog = dialog;
			CurrentDialogChanged?.Invoke(this, EventArgs.Empty);

			return await pendingResult.Task;
		}
		finally
		{
			// Runs however the wait ends, clearing the dialog and releasing the gate so the next
			// caller can show its dialog.
			CurrentDialog = null;
			CurrentDialogChanged?.Invoke(this, EventArgs.Empty);
			dialogGate.Release();
		}
	}

	/// <summary>
	/// Closes the current dialog with the button the user chose.
	/// </summary>
	public void Close(DialogResult result)
	{
		// TrySetResult ignores a second close of the same dialog, and with no dialog open the
		// last, already finished result is left as it is.
		pendingResult?.TrySetResult(result);
	}
}
