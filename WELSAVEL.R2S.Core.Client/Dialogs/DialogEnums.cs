/*
 * Options and results of prompt dialogs; Information and OK are aliases sharing the values of Info
 * and Ok.
 */
namespace WELSAVEL.R2S.Core.Client.Dialogs;

public enum DialogIcon
{
	Info,
	Information = Info,
	Success,
	Question,
	Warning,
	Error
}

public enum DialogButtonType
{
	OkCancel,
	Ok,
	OK = Ok,
	YesNo
}

public enum DialogButtonClass
{
	Primary,
	Danger
}

public enum DialogResult
{
	Ok,
	Cancel,
	Yes,
	No
}
