/*
 * Adds an injected number input culture service to the partial component edit dialog.
 */
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList
{
    public partial class ComponentEditDialog
    {
        #region Fields

        /// <summary>
        /// The null! initializer only silences nullable warnings, since Blazor sets injected
        /// properties before the component's lifecycle methods run.
        /// </summary>
        [Inject] IComponentNumberInputCultureService ComponentNumberInputCultureService { get; set; } = null!;

        #endregion
    }
}
