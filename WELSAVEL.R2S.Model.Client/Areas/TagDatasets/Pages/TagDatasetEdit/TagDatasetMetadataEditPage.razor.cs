/*
 * Drives the page that lists and edits the metadata schemas of one tag dataset in a project,
 * reached through the route below and limited to users holding the tag dataset management
 * permission. Whenever parameters are set, it fetches the schemas from the metadata schema service
 * into Container. Add, reorder, delete and save actions then change them through the same service
 * caller. Each mutating action runs between PreventEditing and AllowEditing and ends with
 * LoadMetadataAsync, so the list is reloaded after every attempt. Service calls run inside
 * ErrorService.WithErrorHandlingAsync.
 */
using Codify.Common.Errors;
using Codify.Common.WebServices;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit.Components;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

[Route("model/projects/{UrlSlug}/integrate/datasets/tags/{TagDatasetId:int}/metadata")]
[RequireAuthentication(Permission = Permission.ManageTagDatasets)]
[Layout(typeof(TagDatasetEditLayout))]
public partial class TagDatasetMetadataEditPage : TagDatasetEditTabPage
{
    [Inject] public IServiceCaller<ITagDatasetMetadataSchemaService> ServiceCaller { get; set; }
    [Inject] public PromptDialogService Dialog { get; set; }
    [Inject] public IJSRuntime JSRuntime { get; set; }
    [Inject] IStringLocalizer<ModelClientStrings> Loc { get; set; }
    [Parameter] public string UrlSlug { get; set; }

    public TagDatasetMetadataSchemaDtoContainer Container { get; set; }
    public int CurrentIndex { get; set; }
    public bool HasInit { get; set; }
    /// <summary>
    /// Adding needs both edit rights and a loaded container, because AddAsync appends straight into
    /// Container.Schemas.
    /// </summary>
    public bool CanAdd => CanEdit && Container is not null;
    public bool CanEdit { get; set; }

    async Task FetchData(bool forceRefresh = false)
    {
        TagDatasetId tagDatasetId = TagDatasetId!.Value;

        await ErrorService.WithErrorHandlingAsync(async () =>
        {
            // Because of the null-conditional call, when Container is null the whole SetSchemas
            // call is skipped, including the service request in its argument.
            Container?.SetSchemas(new(await ServiceCaller.CallAsync(service => service.GetTagDatasetMetadataSchemas(tagDatasetId))));
            StateHasChanged();
        });
    }

    public async Task AddAsync()
    {
        if (CanAdd)
        {
            // The new schema goes last: with three schemas present, its SortOrder is 4.
            Container.Schemas.Add(new TagDatasetMetadataSchemaDto()
            {
                MetadataType = "SLS",
                ProjectId = ProjectId,
                TagDatasetId = TagDatasetId!.Value,
                SortOrder = Container.Schemas.Count + 1
            });

            StateHasChanged();

            // Waits briefly after queuing the render, so the new row can be drawn before the
            // script is asked to scroll.
            await Task.Delay(100);
            await JSRuntime.InvokeVoidAsync("scrollToElementEnd", "new");
        }
    }

    public async Task SaveOrderAsync()
    {
        PreventEditing();
        try
        {
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                // validate
                if (Container.HasUnsavedSchemas)
                {
                    // Reordering is refused while any schema is unsaved, and no order is sent to
                    // the service in that case.
                    await Dialog.ShowErrorMessageBoxAsync(ModelClientStrings.ThereAreUnsavedChanges,
                        ModelClientStrings.CannotReorderDueToUnsavedChanges);
                }
                else
                {
                    // ProjectId and TagDatasetId are read into locals before the lambda, so the
                    // call uses the values current at this point.
                    ProjectId schemaProjectId = ProjectId;
                    TagDatasetId schemaTagDatasetId = TagDatasetId!.Value;

                    await ServiceCaller.CallAsync(service => service.SaveTagDatasetMetadataSchemaOrder(schemaProjectId, schemaTagDatasetId, Container.TagDatasetMetadataSchemaIds));

                    Toast(ModelClientStrings.MetadataOrderingSaved);
                }
            });

            // Reloads whichever branch ran, so the list shown is fetched again after the attempt.
            await LoadMetadataAsync();
        }
        finally
        {
            // Sits in finally so that AllowEditing runs even if the reload throws.
            AllowEditing();
        }
    }

    public async void DeleteAsync(TagDatasetMetadataSchemaDto schema)
    {
        PreventEditing();
        try
        {
            await ErrorService.WithErrorHandlingAsync(async () =>
            {
                // Only a confirmed warning leads to the delete call. A cancelled dialog still
                // reaches the reload below.
                if (await Dialog.ShowWarningMessageBoxAsync(ModelClientStrings.Delete,
                        ModelClientStrings.DeleteSchemaWarning, ModelClientStrings.Delete,
                        DialogButtonClass.Danger))
                {
                    await ServiceCaller.CallAsync(service => service.DeleteTagDatasetMetadataSchema(schema));
                    Toast(ModelClientStrings.MetadataDeleted);
                }
            });

            await LoadMetadataAsync();
        }
        finally
        {
            AllowEditing();
        }
    }

    public async void SaveSchemaAsync(TagDatasetMetadataSchemaDto schema)
    {
        PreventEditing();
        try
        {
            // IsNew chooses creation for a schema not yet stored and an update for an existing
            // one.
            if (schema.IsNew)
            {
                await ErrorService.WithErrorHandlingAsync(async () =>
                {
                    await ServiceCaller.CallAsync(service => service.CreateTagDatasetMetadataSchema(schema));
                    NotificationReference.ShowSaveSuccessNotification();
                });
            }
            else
            {
                await ErrorService.WithErrorHandlingAsync(async () =>
                {
                    await ServiceCaller.CallAsync(service => service.SaveTagDatasetMetadataSchema(schema));
                    NotificationReference.ShowSaveSuccessNotification();
                });
            }

            await LoadMetadataAsync();
        }
        finally
        {
            AllowEditing();
        }
    }

    public async Task ResetSchemaListAsync(bool force = false)
    {
        if (!HasInit || force)
        {
            // The first call loads and later calls do nothing unless force is true. HasInit is set
            // before the await, so a second call made during the load does not start another.
            HasInit = true;

            await LoadMetadataAsync();
        }
    }

    public async Task ReloadAsync()
    {
        // Fetches first, so the list refresh runs after Container holds the newly fetched schemas.
        await FetchData();

        await RefreshSchemaListAsync();
    }

    protected override async void OnParametersSet()
    {
        // Runs on every parameter set, so a change of slug or dataset id in the route fetches the
        // schemas again.
        await FetchData(true);
    }
}
