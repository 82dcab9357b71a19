/*
 * Blazor page for editing an existing project asset, or creating one on the "new" route. Each time
 * parameters are set, it ensures assets are loaded, passes the entity id and the cascaded project
 * and its assets to ViewModel, then loads or creates the entity. Click handlers delegate to
 * ViewModel, wrapping save and delete calls in ErrorService error handling.
 */
using System.ComponentModel.DataAnnotations;
using WELSAVEL.R2S.Core.Client;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Dialogs;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Client.Localisation;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Assets.AssetEdit;

/// <summary>
/// Editing a project asset.
/// </summary>
[Route("model/projects/{UrlSlug}/assets/{EditableEntityId:int}/edit")]
[Route("model/projects/{UrlSlug}/assets/new")]
[RequireAuthentication]
[Layout(typeof(ProjectModelEditLayout))]
public partial class AssetEditPage : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Bound from the first route; stays null on the "new" route.
    /// </summary>
    [Parameter]
    public int? EditableEntityId { get; set; }

    [Parameter]
    public int ProjectId { get; set; }

    [Parameter]
    public string? UrlSlug { get; set; }

    #endregion Parameters

    #region Data

    [Inject]
    public ErrorService ErrorService { get; set; }

    [CascadingParameter]
    public Project CurrentProject { get; set; } = null!;

    #endregion Data

    #region Dependency Injection

    [Inject]
    public PromptDialogService Dialog { get; set; }

    [CascadingParameter]
    public Notification NotificationReference { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    #endregion Dependency Injection

    #region Event Handlers

    async Task SetDefaultClick()
    {
        await ViewModel.SetDefaultAsset();
        NotificationReference.ShowSuccess(ModelClientStrings.DefaultProjectAssetSet);
    }

    async Task SaveClick()
    {
        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            // The success notification is shown only if TrySaveAsync completes without throwing,
            // since both run inside the same error-handling delegate.
            await ViewModel.TrySaveAsync();
            NotificationReference.ShowSaveSuccessNotification();
        });
    }

    async Task ViewModel_Save()
    {
        await ErrorService.WithErrorHandlingAsync(ViewModel.LoadOrCreateEntityAsync);
    }

    async Task ViewModel_Delete()
    {
        await this.ErrorService.WithErrorHandlingAsync(this.ViewModel.TryDeleteAsync);
    }

    protected override async Task OnParametersSetAsync()
    {
        await EnsureAssetsLoadedAsync();
        
        // These assignments follow the awaited EnsureAssetsLoadedAsync, so AssetSource is read
        // from CurrentProject only after that call completes.
        ViewModel.EditableEntityId = this.EditableEntityId;
        ViewModel.AssetSource = this.CurrentProject.Assets;
        ViewModel.Project = this.CurrentProject;
        await LoadOrCreateEntityAsync();
    }

    async Task SetPositionClick()
    {
        if (await Dialog.ShowQuestionMessageBoxAsync(ModelClientStrings.RemovePosition, ModelClientStrings.AreYouSureYouWantToRemoveThisPosition))
        {
            // The position is cleared only after the user confirms, on the Dto and, when one
            // exists, on Item too.
            ViewModel.Dto.Position = null;

            if (ViewModel.Item != null)
            {
                ViewModel.Item.Position = null;
            }

            // Requests a re-render so the cleared position is displayed.
            StateHasChanged();
        }
    }

    #endregion Event Handlers
}
