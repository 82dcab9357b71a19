using Codify.Common;
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Security;

/// <summary>
/// AllowedDomains component.
/// </summary>
public partial class AllowedDomains
{

    #region Properties
    /// <summary>
    /// Gets or sets the view model that should be displayed by this component.
    /// </summary>
    [Parameter, EditorRequired]
    public AllowedDomainsViewModel ViewModel { get; set; } = default!;

    /// <summary>
    /// Gets or sets ErrorService.
    /// </summary>
    [Inject]
    public ErrorService ErrorService { get; set; } = null!;

    /// <summary>
    /// Gets or sets PromptDialogService.
    /// </summary>
    [Inject]
    protected PromptDialogService PromptDialogService { get; set; } = null!;

    /// <summary>
    /// Gets or sets the Loc to set the Language according to display language for the Allowed Domains.
    /// </summary>
    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;

    #endregion

    #region Private Methods

    /// <summary>
    /// SaveAllowedDomains Event handler for the form.
    /// </summary>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    private async Task SaveClickAsync()
    {
        // When saving is not allowed, the click does nothing and shows no message.
        if (ViewModel.CanSaveAllowedDomains)
        {
            // Passing the method as a delegate puts both the save and the confirmation inside
            // ErrorService's handling.
            await this.ErrorService.WithErrorHandlingAsync(SaveAllowedDomainsAsync);
        }
    }
    /// <summary>
    ///  Save Allowed Domains with error handling.
    /// </summary>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    private async Task SaveAllowedDomainsAsync()
    {
        // The save is awaited first, so the confirmation below only appears after a save that did
        // not throw; if it throws, no message is shown.
        await this.ViewModel.SaveAllowedDomainsAsync();
        // The confirmation text includes the saved ViewModel.AllowedDomainsString.
        PromptDialogService.ShowInformationMessageBoxAsync(ApplicationClientStrings.DomainAccepted, string.Format(ApplicationClientStrings.DomainAcceptedDesc, ViewModel.AllowedDomainsString));
    }
    #endregion

}
