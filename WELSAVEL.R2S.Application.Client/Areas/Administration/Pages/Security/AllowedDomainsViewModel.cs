using Codify.Common;
using Codify.Common.Validation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Application.WebServiceContracts.Services;
using WELSAVEL.R2S.Core.Client.Contexts;
using Microsoft.AspNetCore.Components.Forms;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.Security;

/// <summary>
/// The view-model data of the Allowed Domains Component.
/// </summary>
public partial class AllowedDomainsViewModel
{
    #region Fields

    private readonly ServiceCaller<ISecurityAdminService> securityAdminServiceProxy;

    private string existingAllowedDomains = default!;
    private bool existingIsAllowedDomainsEnabled;
    private bool isAllowedEmailAdressDomainsEnabled;
    private SecurityOverviewPageViewModel parent = default!;

    #endregion

    #region Properties

    /// <summary>
    /// Get or sets a value indicating whether [allowed email adress domains enabled]
    /// </summary>
    /// <value>
    ///   <c>true</c> if [allowed email adress domains enabled]; otherwise, <c>false</c>.
    /// </value>
    public bool IsAllowedEmailAdressDomainsEnabled { get; set; }

    /// <summary>
    /// Gets or Sets Allowed domains string.
    /// </summary>
    public string AllowedDomainsString { get; set; } = default!;

    /// <summary>
    /// Gets the item.
    /// </summary>
    [MustBeValid]
    public SecurityDto Item { get; set; } = default!;

    /// <summary>
    /// Gets or sets the default role identifier.
    /// </summary>
    public int? DefaultRoleIntId { get; set; }

    /// <summary>
    /// Gets the allowed domains.
    /// </summary>
    public string AllowedDomain { get; private set; } = default!;

    /// <summary>
    /// Gets or sets the edit form.
    /// </summary>
    public EditForm EditForm { get; set; } = default!;

    /// <summary>
    /// Gets a value indicating whether this instance can save allowed domains.
    /// </summary>
    public bool CanSaveAllowedDomains { get => this.EditForm.EditContext!.Validate(); }

    #endregion

    #region Public methods

    /// <summary>
    /// Save Allowed Domain Method.
    /// </summary>
    /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
    public async Task SaveAllowedDomainsAsync()
    {
        if (IsAllowedEmailAdressDomainsEnabled)
        {
            // Only when enabled, and only one trailing semicolon is cut: "a.org;b.org;" becomes
            // "a.org;b.org", and "a.org;;" becomes "a.org;". Last() throws on an empty string.
            if (Item.AllowedDomains.Last() == ';')
            {
                // This edits Item in place, and Item is the object shared with the parent and the
                // default-role section.
                Item.AllowedDomains = Item.AllowedDomains.Remove(Item.AllowedDomains.Length - 1);
            }
        }
        // Sends the whole Item; AllowedDomainsString is not sent.
        SecurityDto itemDto = await this.securityAdminServiceProxy.CallAsync(
            service => service.SaveAllowedDomains(Item));

        // The server's result replaces Item in both sections through the parent.
        this.parent.ReceiveItem(itemDto);

    }
    #endregion
}
