/*
 * Options for a dialog. Unless set, the icon is Info and the buttons are OkCancel, while the
 * title, message and confirm-button text start as null.
 */
namespace WELSAVEL.R2S.Core.Client.Dialogs;

public class DialogProperties
{
	private string title;
	private string message;
	private DialogIcon icon;
	private DialogButtonType buttonType;
	private string confirmButtonText;
	private DialogButtonClass confirmButtonClass;

	public string Title { get; set; }
	public string Message { get; set; }
	public DialogIcon Icon { get; set; } = DialogIcon.Info;
	public DialogButtonType ButtonType { get; set; } = DialogButtonType.OkCancel;
	public string ConfirmButtonText { get; set; }
	public DialogButtonClass ConfirmButtonClass { get; set; }
}
