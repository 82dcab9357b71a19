namespace WELSAVEL.R2S.Application.Client.Areas.UserManagement.Pages;

/// <summary>
/// Tells that a parameter in the page's query string has changed.
/// </summary>
public class QueryParameterChangedEventArgs : EventArgs
{
}
