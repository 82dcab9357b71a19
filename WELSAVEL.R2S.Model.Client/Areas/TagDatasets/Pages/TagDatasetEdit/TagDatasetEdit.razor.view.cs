/*
 * Shared base for the tag dataset edit page. On initialisation it passes the route's dataset id,
 * the cascaded project and that project's tag datasets to the view model, then loads or creates
 * the entity through ErrorService. On the "new" route no id is bound, so EditableEntityId is null.
 */
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Codify.Common.Extensions;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

public partial class TagDatasetEditTabPage : ComponentBase
{
    [Parameter]
    public int? TagDatasetId { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; } = null!;

    [CascadingParameter]
    public Project CurrentProject { get; set; } = null!;

    [CascadingParameter]
    public Notification NotificationReference { get; set; } = null!;

    public int ProjectId => ViewModel.Dto.ProjectId;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // These assignments come before LoadOrCreateEntityAsync so that the view model already
        // holds the id, the dataset source and the project when the load starts.
        ViewModel.EditableEntityId = TagDatasetId;
        ViewModel.TagDatasetSource = CurrentProject.TagDatasets;
        ViewModel.Project = CurrentProject;
        await LoadOrCreateEntityAsync();
    }

    private async Task LoadOrCreateEntityAsync()
    {
        await ErrorService.WithErrorHandlingAsync(ViewModel.LoadOrCreateEntityAsync);
    }
}
