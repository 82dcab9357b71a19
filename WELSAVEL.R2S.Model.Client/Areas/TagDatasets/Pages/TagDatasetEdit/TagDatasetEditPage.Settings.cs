/*
 * Settings tab of the tag dataset edit page, which loads the dataset's settings, maps them to a
 * DTO for the form and saves them back. When the view model first becomes ready it loads the
 * settings and then sets up the form; on later readiness it only sets up the form and keeps the
 * settings already loaded. Every load or save passes the returned settings through
 * ReceiveSettingsItem, which rebuilds the DTO and points the change tracker at it. Saving runs
 * under the error service, then shows a success notification and refreshes the project's icon
 * cache.
 */
using System;
using System.Threading.Tasks;
using Codify.Common.ChangeTracking;
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

[Route("model/projects/{UrlSlug}/integrate/datasets/tags/{TagDatasetId:int}/settings")]
[RequireAuthentication(Permission = Permission.ManageTagDatasets)]
[Layout(typeof(TagDatasetEditLayout))]
public partial class TagDatasetSettingsEditPage : TagDatasetEditTabPage
{
    [Parameter] public string UrlSlug { get; set; }

    public TagDatasetSettings SettingsItem { get; set; }

    [MustBeValid] public TagDatasetSettingsDto? Dto { get; set; }
    /// <summary>
    /// True once the tracked DTO differs from the state at the last MarkAsPristine call.
    /// </summary>
    public bool HasChanges => this.changeTracker.HasChanges;
    public bool HasInit { get; set; }
    [Microsoft.AspNetCore.Components.Inject] private Microsoft.Extensions.Localization.IStringLocalizer<Localisation.ModelClientStrings> Loc { get; set; }
    [Inject] protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; }

    private readonly Codify.Common.Utility.ChangeTracker<TagDatasetSettingsDto> changeTracker = new();

    private async Task SaveForm()
    {
        // A failure in saving, notifying or refreshing is passed to OnSaveError, and any step
        // after the failing one is skipped.
        await this.ErrorService.WithErrorHandlingAsync(this.SaveAndRefresh, this.OnSaveError);
    }

    private async Task SaveAndRefresh()
    {
        await this.SaveSettings();
        this.NotificationReference.ShowSaveSuccessNotification();
        await this.ProjectTagDatasetIconCache.ForceRefresh(this.ViewModel.Project);
    }

    private async Task LoadSettings()
    {
        // EditableEntityId must already hold a value, because Value is read directly.
        var tagDatasetSettings = await this.ViewModel.TagDatasetSource.GetTagDatasetSettings(this.ViewModel.EditableEntityId.Value);
        this.ReceiveSettingsItem(tagDatasetSettings);
    }

    private async Task SaveSettings()
    {
        // The form values are written onto the current model item before it is sent, and the item
        // the source returns replaces both item and DTO, so the form shows what was saved.
        this.ViewModel.SettingsMapper.CopyToModelItem(this.Dto, this.SettingsItem);
        var tagDatasetSettings = await this.ViewModel.TagDatasetSource.SaveTagDatasetSettings(this.SettingsItem);
        this.ReceiveSettingsItem(tagDatasetSettings);
    }

    protected override async Task OnViewModelReady()
    {
        if (this.HasInit)
        {
            await this.SetupForm();
            return;
        }
        // The flag is set before the awaits, so a call that arrives while loading is still under
        // way takes the setup-only branch.
        this.HasInit = true;

        await this.LoadSettings();
        await this.SetupForm();
    }

    private async Task SetupForm()
    {
        await this.ViewModel.SetTagDatasetById(this.TagDatasetId);

        // This runs after SetTagDatasetById completes, so whatever the tracked DTO holds at that
        // point becomes the baseline for HasChanges.
        this.changeTracker.MarkAsPristine();
    }

    private void ReceiveSettingsItem(TagDatasetSettings tagDatasetSettings)
    {
        this.SettingsItem = tagDatasetSettings;
        this.Dto = this.ViewModel.SettingsMapper.ToDto(this.SettingsItem);
        // Tracking moves to the new DTO instance each time, so edits to a previous instance no
        // longer affect HasChanges.
        this.changeTracker.SetTrackableItem(this.Dto);
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }
}
