using System.Globalization;
using WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList;

namespace WELSAVEL.R2S.Client;

/// <summary>
/// The component dialog's number inputs use the culture the browser runs the application in.
/// </summary>
public class ComponentNumberInputCultureService : IComponentNumberInputCultureService
{
    public CultureInfo Culture => CultureInfo.CurrentCulture;
}
