/*
 * Runs the attachments tab of the tag side pane. It reloads the attachments whenever a different
 * tag object arrives, reports upload progress as sizes, and builds the grid's columns. StartUpload
 * clears the progress entries in fileProgresses before each batch, and the two size properties sum
 * those entries. The delete column is rendered only for users who may manage tags.
 */
using Telerik.DataSource;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagAttachmentsTab
{
    /// <summary>
    /// Compared by reference, so a new Tag instance for the same tag still triggers a reload.
    /// </summary>
    private Tag? lastSeenTag;

    /// <summary>
    /// Loads the attachments of each tag shown.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Keeps TagAttachments non-null from the first parameter set onwards.
        TagAttachments ??= [];
        if (!ReferenceEquals(lastSeenTag, CurrentTag))
        {
            lastSeenTag = CurrentTag;
            await LoadAttachments();
        }
    }

    /// <summary>
    /// Bytes sent so far: each file's size scaled by its percentage, so 50 percent of a 2 MB file
    /// counts as 1 MB.
    /// </summary>
    private string UploadedSize => FormatSize((long)fileProgresses.Sum(f => f.Progress / 100d * f.Size));

    private string OverallUploadSize => FormatSize(fileProgresses.Sum(f => f.Size));

    /// <summary>
    /// Under 1 MB shows whole KB, under 1 GB shows MB with one decimal, otherwise GB with two; for
    /// example, 1,572,864 bytes gives 1.5MB.
    /// </summary>
    private static string FormatSize(long bytes) =>
        bytes < 1024 * 1024 ? $"{bytes / 1024d:N0}KB" : bytes < 1024L * 1024 * 1024 ? $"{bytes / (1024d * 1024):F1}MB" : $"{bytes / (1024d * 1024 * 1024):F2}GB";

    /// <summary>
    /// The upload carries the sign-in cookie (WithCredentials); the request needs nothing more.
    /// </summary>
    public virtual void OnTagAttachmentUpload(UploadEventArgs args)
    {
    }

    private Task OpenFileSelect() => TagAttachmentUploader.OpenSelectFilesDialog();

    /// <summary>
    /// Forgets the files of the last upload before new ones start.
    /// </summary>
    private void StartUpload()
    {
        // Clearing first stops the totals from including files of the previous batch.
        fileProgresses.Clear();
        StateHasChanged();
    }

    private void StopUpload()
    {
        TagAttachmentUploader?.ClearFiles();
        StateHasChanged();
    }

    private void SetInitialGridState(GridStateEventArgs<TagAttachment> args)
    {
        // Creates a grid state when none was given so the default sort can be added, and the grid
        // then starts sorted by file name, A to Z.
        args.GridState ??= new GridState<TagAttachment>();
        args.GridState.SortDescriptors.Add(new SortDescriptor(nameof(TagAttachment.FileName), ListSortDirection.Ascending));
    }

    private void OnRowRender(GridRowRenderEventArgs args) => args.Class = "clickable";

    /// <summary>
    /// Builds the columns in code; the sequence numbers must stay fixed so that Blazor's diffing
    /// matches frames between renders.
    /// </summary>
    private void RenderGridColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddComponentParameter(1, nameof(GridColumn.Field), nameof(TagAttachment.FileName));
        builder.AddComponentParameter(2, nameof(GridColumn.Title), ModelClientStrings.Name);
        builder.CloseComponent();
        builder.OpenComponent<GridColumn>(3);
        builder.AddComponentParameter(4, nameof(GridColumn.Field), nameof(TagAttachment.SizeDisplayString));
        builder.AddComponentParameter(5, nameof(GridColumn.Title), ModelClientStrings.Size);
        builder.CloseComponent();
        builder.OpenComponent<GridColumn>(6);
        builder.AddComponentParameter(7, nameof(GridColumn.Field), nameof(TagAttachment.CreatedDateLocalString));
        builder.AddComponentParameter(8, nameof(GridColumn.Title), ModelClientStrings.DateAdded);
        builder.CloseComponent();
        // Only users with ManageTags get the fourth, delete column.
        if (Security.HasPermission(WELSAVEL.R2S.Core.DataTransfer.Security.Permission.ManageTags))
        {
            builder.OpenComponent<GridColumn>(9);
            builder.AddComponentParameter(10, nameof(GridColumn.Width), "3rem");
            // The template casts each row item back to TagAttachment and wires its button to
            // OnTagAttachmentRemove; the inner builder numbers its own sequence from 0.
            builder.AddComponentParameter(11, nameof(GridColumn.Template), (RenderFragment<object>)(item => button =>
            {
                button.OpenElement(0, "button");
                button.AddAttribute(1, "class", "btn btn-outline-danger btn-xs tag-attachment-delete");
                button.AddAttribute(2, "title", ModelClientStrings.DeleteThisAttachment);
                button.AddAttribute(3, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => OnTagAttachmentRemove((TagAttachment)item)));
                button.AddMarkupContent(4, "<i class=\"fa-solid fa-trash\"></i>");
                button.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
