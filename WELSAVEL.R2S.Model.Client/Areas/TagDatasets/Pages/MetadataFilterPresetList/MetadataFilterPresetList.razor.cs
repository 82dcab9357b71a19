/*
 * Backs the project page that lists metadata filter presets in a Telerik grid and lets users edit
 * a preset's name and description or delete a preset. On first load the page hands the cascaded
 * project's preset source and the project itself to the injected view model, builds the
 * breadcrumbs and runs a search. Deletes and edits go through the view model inside the error
 * service's wrapper, show a success notification, and then refresh the grid. The row type wraps
 * one search DTO and exposes its fields read-only.
 */
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Source;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.MetadataFilterPresetList;

public class MetadataFilterPresetOverviewViewModel
{
  private readonly MetadataFilterSearch dto;

  public MetadataFilterPresetOverviewViewModel(MetadataFilterSearch dto)
  {
    this.dto = dto;
  }

  public MetadataFilterPresetId MetadataFilterPresetId => dto.MetadataFilterPresetId;
  public string Name => dto.Name;
  public string Description => dto.Description;
  /// <summary>
  /// Stored in UTC and converted to the browser's local time for display only.
  /// </summary>
  public DateTime DateModified => dto.LastModifiedUtc.ToLocalTime();
  public string? CreatedByUser => dto.CreatedByUser;
}

[Route("model/projects/{UrlSlug}/integrate/datasets/metadata-presets")]
[RequireAuthentication(Permission = Permission.ManageMetadataFilterPresets)]
[Layout(typeof(IntegrateLayout))]
public partial class MetadataFilterPresetSearchPage : ComponentBase
{
  [Inject] public MetadataFilterPresetViewModel ViewModel { get; set; } = default!;
  [Inject] public ErrorService ErrorService { get; set; } = default!;
  [CascadingParameter] public Project? CurrentProject { get; set; }
  [Parameter] public string UrlSlug { get; set; } = default!;
  [Inject] public PromptDialogService PromptDialogService { get; set; } = null!;
  public Notification NotificationReference { get; set; } = default!;
  public TelerikGrid<MetadataFilterPresetOverviewViewModel> Grid { get; set; } = null!;
  public SaveMetadataFilterPresetDialog EditDialog { get; set; } = default!;
  public MetadataFilterPresetOverviewViewModel? MetadataFilterPresetOverviewViewModel { get; set; }
  private IList<BreadcrumbItem> BreadcrumbItems { get; set; } = null!;
  [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

  /// <summary>
  /// Expects a cascaded project: with no project, the null-forgiving access throws.
  /// </summary>
  protected override async Task OnInitializedAsync()
  {
    await LoadMetadataFilterPresetsAsync();
    ViewModel.MetadataFilterPresetSource = CurrentProject!.MetadataFilterPresets;
    ViewModel.Project = CurrentProject;
    BuildBreadcrumbs();

    // The search runs only after the view model has been given its preset source and project.
    await SearchAsync();
  }

  private async Task DeleteMetadataFilterPresetAsync(MetadataFilterPresetId metadataFilterPresetId)
  {
    var confirmed =
      await PromptDialogService.ShowWarningMessageBoxAsync(
        ModelClientStrings.DeleteMetadataFilterPreset,
        ModelClientStrings.DeletingMetadataFilterPresetWarning,
        ModelClientStrings.Delete,
        DialogButtonClass.Danger);

    // A cancelled prompt leaves both the data and the grid untouched.
    if (confirmed)
    {
      await ErrorService.WithErrorHandlingAsync(async () =>
      {
        await ViewModel.DeleteMetadataFilterPreset(metadataFilterPresetId);
        // The success notification appears only if the delete call completes without throwing
        // inside the wrapper.
        NotificationReference.ShowSuccess(ModelClientStrings.MetadataPresetSuccessfullyDeleted);
      });
      // The grid is refreshed after the wrapped block, whatever happened inside it.
      await UpdateGrid();
    }
  }

  private async Task OnSavebuttonClickAsync()
  {
    // The dialog's values are copied before any await, so the save uses what the user entered at
    // click time.
    var metadataFilterPresetId = EditDialog.MetadataFilterPresetId;
    var name = EditDialog.Name;
    var description = EditDialog.Description;

    await ErrorService.WithErrorHandlingAsync(async () =>
    {
      await ViewModel.EditMetadataFilterPreset(metadataFilterPresetId, name, description);
      NotificationReference.ShowSuccess(ModelClientStrings.MetadataPresetSuccessfullyEdited);
    });
    await UpdateGrid();
  }

  private async Task UpdateGrid()
  {
    // Rebinds the grid, re-runs the search, then asks Blazor to re-render so the refreshed rows
    // show.
    Grid.Rebind();
    await SearchAsync();
    StateHasChanged();
  }

  private void BuildBreadcrumbs()
  {
    // The last entry has no link and is marked as the current page.
    BreadcrumbItems = new List<BreadcrumbItem>()
    {
      ProjectPage.GetBreadcrumb(UrlSlug),
      TagDatasetOverviewPage.GetBreadcrumb(UrlSlug),
      new(Loc[ModelClientStrings.MetadataFilterPreset], null, BreadcrumbItem.CurrentPage)
    };
  }
}
