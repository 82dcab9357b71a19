using Telerik.DataSource;
using Microsoft.AspNetCore.Components.Rendering;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagAttachmentsTab
{
    private string UploadedSize => FormatSize((long)fileProgresses.Sum(f => f.Progress / 100d * f.Size));

    private string OverallUploadSize => FormatSize(fileProgresses.Sum(f => f.Size));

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
        args.GridState ??= new GridState<TagAttachment>();
        args.GridState.SortDescriptors.Add(new SortDescriptor(nameof(TagAttachment.FileName), ListSortDirection.Ascending));
    }

    private void OnRowRender(GridRowRenderEventArgs args) => args.Class = "clickable";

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
    }
}
