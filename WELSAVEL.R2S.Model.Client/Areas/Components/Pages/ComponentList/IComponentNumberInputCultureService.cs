using System.Globalization;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;

/// <summary>
/// The culture the component dialog's number inputs parse and show their values in.
/// </summary>
public interface IComponentNumberInputCultureService
{
    /// <summary>
    /// Parsing and display share this one culture, so typed and shown decimal separators match.
    /// </summary>
    CultureInfo Culture { get; }
}
