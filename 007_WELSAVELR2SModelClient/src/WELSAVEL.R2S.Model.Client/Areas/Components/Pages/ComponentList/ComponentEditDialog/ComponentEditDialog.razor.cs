using WELSAVEL.R2S.Model.Client.Areas.Components.Modals.ConfirmModal;
using WELSAVEL.R2S.Model.Client.Areas.Components.Models;
using WELSAVEL.R2S.Model.Client.Models.Components;
using WELSAVEL.R2S.Model.Client.Resources.Localization;
using WELSAVEL.R2S.Model.Client.Services.ComponentService;
using WELSAVEL.R2S.Model.Client.Services.ModalService.Abstract;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.Models.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Components.Pages.ComponentList.ComponentEditDialog
{
    public partial class ComponentEditDialog
    {
        #region Fields

        [Inject] IComponentNumberInputCultureService ComponentNumberInputCultureService { get; set; } = null!;

        #endregion
    }
}
