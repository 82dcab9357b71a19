/*
 * Shows a dialog that collects a name and description for a new metadata filter preset and returns
 * the created preset to whoever awaited it. ShowDialog fills in the fields and shows the dialog,
 * then waits on a TaskCompletionSource stored in tcs. CreateFilterPreset builds the preset from
 * the component parameters and the cascading project, saves it, and completes that same source.
 * ShowDialog must run first, because CreateFilterPreset relies on the tcs it creates.
 */
using Codify.Common.Validation;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;
using System;
using System.Collections.Generic;
using Telerik.Blazor;
using Telerik.DataSource;
using Telerik.DataSource.Extensions;
using System.Threading.Tasks;
using System.Linq;

namespace WELSAVEL.R2S.Model.Client.Components.MetadataFilters;

public partial class CreateMetadataFilterPresetDialog : ComponentBase
{
    private TaskCompletionSource<MetadataFilterPreset> tcs;
    private Project project;
    private IList<MetadataFilter> filters;
    private IList<TagDatasetId> tagDatasetIds;
    private bool? withPosition;
    private bool isVisible;
    private string presetName;
    private string presetDescription;
    private string dateValidationMessage;
    private ErrorService errorService;
    private IStringLocalizer<ModelClientStrings> loc;

    [CascadingParameter]
    public Project CurrentProject { get; set; }

    [Parameter, EditorRequired]
    public IList<MetadataFilter> Filters { get; set; }

    [Parameter, EditorRequired]
    public IList<TagDatasetId> TagDatasetIds { get; set; }

    [Parameter, EditorRequired]
    public bool? WithPosition { get; set; }

    public string Title { get; }
    public bool IsVisible { get; set; }

    [CannotBeEmpty]
    public string PresetName { get; set; }

    public string PresetDescription { get; set; }
    public string DateValidationMessage { get; set; }

    [Inject]
    public ErrorService ErrorService { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }

    public async Task<MetadataFilterPreset> ShowDialog(string presetName = null, string presetDescription = null)
    {
        // A non-empty name such as "Weekly" becomes "Weekly" followed by the DashCopy suffix, so a
        // copied preset gets a distinct default name; a null or empty name leaves the field blank.
        this.PresetName = !string.IsNullOrEmpty(presetName) ? $"{presetName}{ModelClientStrings.DashCopy}" : string.Empty;
        this.PresetDescription = presetDescription ?? string.Empty;
        // The warning appears when any filter has date properties whose IsRelativePeriod is false,
        // meaning an exact date. Filters with null date properties do not match the pattern and
        // produce no warning.
        this.DateValidationMessage = this.Filters.Any(x => x.DateTimeMetadataFilterProperties is { IsRelativePeriod: false })
            ? ModelClientStrings.DateTimeExactDateWarning
            : string.Empty;
        this.IsVisible = true;
        this.tcs = new TaskCompletionSource<MetadataFilterPreset>();

        // The returned task finishes only when CreateFilterPreset sets a result or cancels the
        // source.
        var res = await this.tcs.Task;

        return res;
    }

    private async Task CreateFilterPreset()
    {
        await this.ErrorService.WithErrorHandlingAsync(async () =>
        {
            // Each preset gets a fresh ResourceId, while the filters, datasets and position flag
            // come unchanged from the parameters.
            var preset = new MetadataFilterPreset
            {
                Name = this.PresetName,
                Description = this.PresetDescription,
                ProjectId = this.CurrentProject.ProjectId,
                MetadataFilters = this.Filters,
                TagDatasetIds = this.TagDatasetIds,
                WithPosition = this.WithPosition,
                ResourceId = Guid.NewGuid()
            };

            var newPreset = await this.CurrentProject.MetadataFilterPresets.CreateMetadataFilterPreset(preset);

            this.tcs.SetResult(newPreset);
        });

        // After a successful SetResult, TrySetCanceled has no effect. If the save did not complete
        // the source, it cancels the task that ShowDialog is awaiting.
        this.tcs?.TrySetCanceled();
        this.tcs = null;

        this.Hide();
    }
}
