/*
 * Renders a tag's attachment tab: an uploader, a count badge, an upload progress toolbar, an
 * actions menu, a sortable grid of attachments and a preview dialog. Selecting files validates the
 * batch and fills fileProgresses, which the uploader's progress, success and error callbacks then
 * update per file by matching file names. Rendering reads that list to show the overall and
 * per-file bars and to disable the action buttons while anything is unfinished. Delete actions and
 * upload successes all end by calling LoadAttachments, which refetches TagAttachments from the
 * current project and re-renders.
 */
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components.TagAttachmentPreviews;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.Tags;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;

public partial class TagAttachmentsTab : ComponentBase, IDisposable
{
    /// <summary>
    /// Added as a valueless attribute on every element and inside each markup string so the
    /// component's scoped stylesheet rules match them.
    /// </summary>
    private const string ScopeId = "b-1grsnxt4uj";

    /// <summary>
    /// Filled by the reference capture at the end of BuildRenderTree, so it is usable only after
    /// the first render; OnRowClick depends on that.
    /// </summary>
    private TagAttachmentPreview tagAttachmentPreview = default!;
    /// <summary>
    /// One entry per file in the current upload batch. OnTagAttachmentFileSelected replaces the
    /// whole list, so entries from an earlier batch do not carry over.
    /// </summary>
    private List<FileProgress> fileProgresses = [];

    /// <summary>
    /// Per-file upload state; Progress is a percentage, and its value comes straight from the
    /// uploader's progress event.
    /// </summary>
    internal class FileProgress
    {
        public string FileName { get; init; } = "";
        public double Progress { get; set; }
        public long Size { get; init; }
        public bool IsFinished { get; set; }
    }
    #region Properties
    [Inject] protected SecurityContext Security { get; set; } = default!;
    [Inject] protected IConfiguration Configuration { get; set; } = default!;
    [Inject] protected PromptDialogService PromptDialogService { get; set; } = default!;
    [Inject] protected ErrorService ErrorService { get; set; } = default!;
    [Inject] protected DebounceService DebounceService { get; set; } = default!;
    [Inject] protected ModalManager ModalManager { get; set; } = default!;
    [CascadingParameter] public Project CurrentProject { get; set; } = default!;
    [Parameter][EditorRequired] public Tag CurrentTag { get; set; } = default!;
    [Parameter][EditorRequired] public virtual ThreeViewer Viewer { get; set; } = default!;
    [Parameter][EditorRequired] public virtual ThreeViewer MinimapViewer { get; set; } = default!;
    public TelerikUpload TagAttachmentUploader { get; set; } = default!;
    [CascadingParameter] public Notification NotificationReference { get; set; } = default!;
    /// <summary>
    /// Listed by the grid and counted in the badge; LoadAttachments replaces it with a fresh list
    /// from the project.
    /// </summary>
    public IList<TagAttachment> TagAttachments { get; set; } = null!;
    [Inject] private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;
    public bool CanEditAttachments
    {
        get
        {
            return true;
        }
    }
    /// <summary>
    /// Size-weighted average of per-file percentages. For sizes 100 and 300 at 50% and 10%, the
    /// result is (5000 + 3000) / 400 = 20. An empty list sums to zero size and yields 0 instead of
    /// dividing by zero.
    /// </summary>
    public double OverallProgress =>
        fileProgresses.Sum(f => f.Size) == 0 ? 0.0 : (fileProgresses.Sum(f => f.Progress * f.Size) / fileProgresses.Sum(f => f.Size));
    #endregion
    #region Rendering
    /// <summary>
    /// Sequence numbers are fixed literals tied to each call site, and render diffing relies on
    /// them staying constant between renders. Gaps are harmless, but a new call needs its own
    /// unused number, and the foreach reuses 63–74 for every file.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "tag-data tab-content");
        builder.AddAttribute(2, ScopeId);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-column gap-1");
        builder.AddAttribute(5, "style", "height: calc(100vh - 20rem)");
        builder.AddAttribute(6, ScopeId);

        //Uploader, title and attachment count
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "id", "tag-attachment-selection-column");
        builder.AddAttribute(9, ScopeId);

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "id", "tag-attachment-uploader-container");
        builder.AddAttribute(12, ScopeId);
        builder.OpenComponent<TelerikUpload>(13);
        // The target URL includes the current tag's id, so uploads go to that tag's endpoint.
        builder.AddComponentParameter(14, "SaveUrl", FileUploadUrl());
        builder.AddComponentParameter(15, "Multiple", true);
        // With AutoUpload on, sending starts right after selection; OnSelect can still stop the
        // whole batch by setting IsCancelled.
        builder.AddComponentParameter(16, "AutoUpload", true);
        builder.AddComponentParameter(17, "WithCredentials", true);
        // Matches the Int32.MaxValue check in OnTagAttachmentFileSelected, which rejects larger
        // files with its own message.
        builder.AddComponentParameter(18, "MaxFileSize", (long?)int.MaxValue);
        builder.AddComponentParameter(19, "OnSelect", EventCallback.Factory.Create<UploadSelectEventArgs>(this, OnTagAttachmentFileSelected));
        builder.AddComponentParameter(20, "OnUpload", EventCallback.Factory.Create<UploadEventArgs>(this, OnTagAttachmentUpload));
        builder.AddComponentParameter(21, "OnSuccess", EventCallback.Factory.Create<UploadSuccessEventArgs>(this, OnTagAttachmentUploadSuccess));
        builder.AddComponentParameter(22, "OnError", EventCallback.Factory.Create<UploadErrorEventArgs>(this, OnTagAttachmentUploadError));
        builder.AddComponentParameter(23, "OnProgress", EventCallback.Factory.Create<UploadProgressEventArgs>(this, OnTagAttachmentUploadProgress));
        builder.AddComponentReferenceCapture(24, component => TagAttachmentUploader = (TelerikUpload)component);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(26, "label");
        builder.AddAttribute(27, ScopeId);
        builder.AddMarkupContent(28, $"<i class=\"fa-solid fa-paperclip\" {ScopeId}></i> ");
        builder.OpenElement(29, "span");
        builder.AddAttribute(30, "class", "ms-2");
        builder.AddAttribute(31, ScopeId);
        builder.AddContent(32, ModelClientStrings.Attachments);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(34, "span");
        builder.AddAttribute(35, "class", "badge result-count-badge rounded-pill bg-secondary ms-3");
        builder.AddAttribute(36, ScopeId);
        builder.AddContent(37, TagAttachments.Count);
        builder.CloseElement();
        builder.CloseElement();

        //Toolbar with upload progress and actions
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "d-flex w-100 mb-2 gap-1");
        builder.AddAttribute(41, ScopeId);

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "flex-grow-1 pt-1");
        builder.AddAttribute(44, ScopeId);
        // The progress area appears only while at least one file is unfinished. Once every entry
        // is finished it disappears, even though fileProgresses still holds the batch.
        if (fileProgresses.Any(f => !f.IsFinished))
        {
            builder.OpenElement(45, "div");
            builder.AddAttribute(46, ScopeId);
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "upload-progress-bar");
            builder.AddAttribute(49, ScopeId);
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "upload-progress-bar-fill");
            builder.AddAttribute(52, "style", $"width: {OverallProgress}%");
            builder.AddAttribute(53, ScopeId);
            builder.CloseElement();
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "upload-progress-bar-text");
            builder.AddAttribute(57, ScopeId);
            builder.AddContent(58, $"Overall Progress: {UploadedSize} / {OverallUploadSize} - {OverallProgress:n2}%");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Per-file bars are added only when two or more files are still running; for a single
            // file the overall bar already shows the same percentage.
            if (fileProgresses.Count(f => !f.IsFinished) > 1)
            {
                builder.OpenElement(59, "div");
                builder.AddAttribute(60, "class", "ms-3 mb-1");
                builder.AddAttribute(61, "style", "max-height: 6rem; overflow-y: auto;");
                builder.AddAttribute(62, ScopeId);
                foreach (var file in fileProgresses.Where(f => !f.IsFinished))
                {
                    builder.OpenElement(63, "div");
                    builder.AddAttribute(64, "class", "upload-progress-bar");
                    builder.AddAttribute(65, ScopeId);
                    builder.OpenElement(66, "div");
                    builder.AddAttribute(67, "class", "upload-progress-bar-fill");
                    builder.AddAttribute(68, "style", $"width: {file.Progress}%");
                    builder.AddAttribute(69, ScopeId);
                    builder.CloseElement();
                    builder.OpenElement(71, "div");
                    builder.AddAttribute(72, "class", "upload-progress-bar-text");
                    builder.AddAttribute(73, ScopeId);
                    builder.AddContent(74, $"{file.FileName}: {file.Progress}%");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }
        builder.CloseElement();

        if (Security.HasPermission(Permission.ManageTags))
        {
            builder.OpenElement(75, "button");
            builder.AddAttribute(76, "id", "attach-files");
            builder.AddAttribute(77, "class", "btn btn-outline-light mb-auto");
            builder.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenFileSelect));
            // Blocks starting a new selection mid-upload, because a new selection would replace
            // fileProgresses and orphan the running entries.
            builder.AddAttribute(79, "disabled", fileProgresses.Any(f => !f.IsFinished));
            builder.AddAttribute(80, ScopeId);
            builder.AddMarkupContent(81, $"<i class=\"fa-solid fa-paperclip\" {ScopeId}></i> ");
            builder.AddContent(82, ModelClientStrings.AttachFiles);
            builder.CloseElement();
        }

        // The actions menu exists only when there is something to download or delete.
        if (TagAttachments.Any())
        {
            builder.OpenElement(83, "ul");
            builder.AddAttribute(84, "class", "navbar-nav");
            builder.AddAttribute(85, ScopeId);
            builder.OpenElement(86, "li");
            builder.AddAttribute(87, "class", "nav-item dropdown");
            builder.AddAttribute(88, ScopeId);

            builder.OpenElement(89, "button");
            builder.AddAttribute(90, "class", "btn btn-outline-light");
            builder.AddAttribute(91, "data-bs-toggle", "dropdown");
            builder.AddAttribute(92, "data-target", "#tag-attachment-dropdown-menu");
            builder.AddAttribute(93, "aria-expanded", "true");
            builder.AddAttribute(94, "disabled", fileProgresses.Any(f => !f.IsFinished));
            builder.AddAttribute(95, ScopeId);
            builder.AddMarkupContent(96, $"<i class=\"fa-solid fa-ellipsis\" {ScopeId}></i>");
            builder.CloseElement();

            builder.OpenElement(98, "div");
            builder.AddAttribute(99, "id", "tag-attachment-dropdown-menu");
            builder.AddAttribute(100, "class", "dropdown-menu dropdown-menu-dark dropdown-menu-end");
            builder.AddAttribute(101, ScopeId);
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "background");
            builder.AddAttribute(104, ScopeId);

            builder.OpenElement(105, "a");
            // Plain link opened in a new tab, so the server streams the zip directly and no
            // component code runs.
            builder.AddAttribute(106, "href", GetZipFileDownloadUrl());
            builder.AddAttribute(107, "target", "_blank");
            builder.AddAttribute(108, "class", "dropdown-item tag-attachment-dropdown-item");
            builder.AddAttribute(109, ScopeId);
            builder.AddContent(110, Loc["DownloadAll"].Value);
            builder.CloseElement();

            // Repeats the permission check that OnDeleteAllTagAttachmentsPressed also makes, so
            // users without it never see the item.
            if (Security.HasPermission(Permission.ManageTags))
            {
                builder.OpenElement(111, "button");
                builder.AddAttribute(112, "onclick", (Func<Task>)(() => OnDeleteAllTagAttachmentsPressed()));
                builder.AddAttribute(113, "class", "dropdown-item tag-attachment-dropdown-item");
                builder.AddAttribute(114, ScopeId);
                builder.AddContent(115, Loc["DeleteAll"].Value);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        //Attachment grid
        builder.OpenElement(117, "div");
        builder.AddAttribute(118, "class", "flex-grow-1 overflow-auto");
        builder.AddAttribute(119, ScopeId);
        builder.OpenComponent<TelerikGrid<TagAttachment>>(120);
        builder.AddComponentParameter(121, "Data", TagAttachments);
        builder.AddComponentParameter(122, "Width", "100%");
        builder.AddComponentParameter(123, "Height", "100%");
        builder.AddComponentParameter(124, "OnStateInit", EventCallback.Factory.Create<GridStateEventArgs<TagAttachment>>(this, SetInitialGridState));
        builder.AddComponentParameter(125, "OnRowClick", EventCallback.Factory.Create<GridRowClickEventArgs>(this, OnRowClick));
        builder.AddComponentParameter(126, "OnRowRender", (Action<GridRowRenderEventArgs>)OnRowRender);
        builder.AddComponentParameter(127, "Sortable", true);
        builder.AddAttribute(128, "GridColumns", (RenderFragment)RenderGridColumns);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // Rendered outside the tab's container so its reference exists for OnRowClick whatever the
        // grid shows.
        builder.OpenComponent<TagAttachmentPreview>(186);
        builder.AddComponentReferenceCapture(187, component => tagAttachmentPreview = (TagAttachmentPreview)component);
        builder.CloseComponent();
    }
    #endregion
    #region Methods
    public virtual string FileUploadUrl()
    {
        return $"/Model/TagAttachments/{CurrentTag.Id}/Uploads";
    }
    #endregion
    #region Events
    /// <summary>
    /// Order is permission check, confirmation dialog, delete inside the error wrapper, then
    /// reload. A declined prompt or a missing permission changes nothing and triggers no reload.
    /// </summary>
    public async virtual Task OnDeleteAllTagAttachmentsPressed()
    {
        if (Security.HasPermission(Permission.ManageTags))
        {
            var userIsSure = await PromptDialogService.ShowWarningMessageBoxAsync(ModelClientStrings.DeleteAllAttachments, ModelClientStrings.TagAttachmentDeleteAllWarning, ModelClientStrings.Delete, DialogButtonClass.Danger);

            if (userIsSure)
            {
                await ErrorService.WithErrorHandlingAsync(async () =>
                {
                    await DeleteAllAttachments();
                });

                // Sits outside the wrapper, so the list is refetched once the wrapper returns,
                // whatever the delete did.
                await LoadAttachments();
            }
        }
    }
    /// <summary>
    /// The attachment, which may be null, is handed to the project's delete call unchanged. The
    /// success notification is inside the wrapper, so it follows only after the delete call has
    /// returned.
    /// </summary>
    public async virtual Task OnTagAttachmentRemove(TagAttachment? tagAttachment)
    {
        if (Security.HasPermission(Permission.ManageTags))
        {
            var userIsSure = await PromptDialogService.ShowWarningMessageBoxAsync(ModelClientStrings.DeleteThisAttachment, ModelClientStrings.TagAttachmentDeleteWarning, ModelClientStrings.Delete, DialogButtonClass.Danger);

            if (userIsSure)
            {
                await ErrorService.WithErrorHandlingAsync(async () =>
                {
                    await CurrentProject.TagAttachments.DeleteTagAttachment(CurrentTag, tagAttachment);

                    NotificationReference.Show(new NotificationModel
                    {
                        Text = string.Format(ModelClientStrings.TagAttachmentDeleted),
                        ThemeColor = "success",
                        CloseAfter = 5000
                    });
                });

                // Reloads after the wrapper returns so the grid and badge reflect the server's
                // list.
                await LoadAttachments();
            }
        }
    }
    /// <summary>
    /// Shows a success notification, then waits 500 ms before returning, so the caller's reload
    /// begins at least half a second after the delete call completes.
    /// </summary>
    public async virtual Task DeleteAllAttachments()
    {
        await CurrentProject.TagAttachments.DeleteAllTagAttachments(CurrentTag);

        NotificationReference.Show(new NotificationModel
        {
            Text = string.Format(ModelClientStrings.TagAttachmentsDeleted),
            ThemeColor = "success",
            CloseAfter = 5000
        });

        await Task.Delay(500);
    }
    /// <summary>
    /// Replaces TagAttachments wholesale with the project's current list for the tag.
    /// StateHasChanged is needed because this also runs from debounced and dialog-driven paths.
    /// </summary>
    public async Task LoadAttachments()
    {
        TagAttachments = await CurrentProject.TagAttachments.FindAll(CurrentTag);

        StateHasChanged();
    }
    /// <summary>
    /// Validation order is empty selection, duplicate names, then oversized files. Any failure
    /// shows an error and cancels the entire selection, so nothing in the batch is sent.
    /// </summary>
    public async virtual Task OnTagAttachmentFileSelected(UploadSelectEventArgs args)
    {
        //Make sure files is not null, and at least one file has been selected
        if (args.Files == null || args.Files?.Count < 1)
        {
            await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.TagAttachmentUploadError, ModelClientStrings.TagAttachmentUploadNoFilesSelected);

            args.IsCancelled = true;

            return;
        }

        //Check for unique file names
        if (args.Files.DistinctBy(f => f.Name.Trim()).Count() < args.Files.Count)
        {
            await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.TagAttachmentUploadError, ModelClientStrings.TagAttachmentUploadDuplicateFileSelected);

            args.IsCancelled = true;

            return;
        }

        //Check for valid file-sizes
        if (args.Files.Any(f => f.Size > Int32.MaxValue))
        {
            await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.TagAttachmentUploadError, ModelClientStrings.TagAttachmentFileSizeTooLarge);

            args.IsCancelled = true;

            return;
        }

        // Called only after all three checks pass, so a rejected selection never reaches it.
        StartUpload();

        // Drops entries with empty names or zero size before tracking. Such files get no progress
        // entry, so their later events match nothing, and the All checks in the success and error
        // handlers ignore them.
        fileProgresses = args.Files.Where(f => (f.Name.Length > 0 && f.Size > 0))
            .DistinctBy(f => f.Name.Trim())
            .Select(f => new FileProgress() { FileName = f.Name, Size = f.Size }).ToList();
    }
    public virtual void OnTagAttachmentUploadProgress(UploadProgressEventArgs args)
    {
        // Matches on the untrimmed name with the first hit winning; the duplicate check on
        // selection keeps this from being ambiguous within a batch.
        var file = fileProgresses.FirstOrDefault(f => f.FileName == args.FileInfo.Name);

        // Events for files not in the list, such as those filtered out on selection, are ignored.
        if (file != null)
        {
            file.Progress = args.FileInfo.Progress;
        }
    }
    /// <summary>
    /// A failed file counts as finished so the batch can still complete. If it was the last one
    /// running, StopUpload runs before the error dialog opens.
    /// </summary>
    public async virtual Task OnTagAttachmentUploadError(UploadErrorEventArgs args)
    {
        var file = fileProgresses.FirstOrDefault(f => f.FileName == args.FileInfo.Name);
        if (file != null)
        {
            file.IsFinished = true;
        }
        // All returns true on an empty list, so a batch with no tracked files stops immediately.
        if (fileProgresses.All(f => f.IsFinished))
        {
            StopUpload();
        }

        //Notify client that an error occured
        await PromptDialogService.ShowErrorMessageBoxAsync(ModelClientStrings.TagAttachmentUploadError, ModelClientStrings.TagAttachmentUploadError + Environment.NewLine + args.Request.ResponseText);
    }
    /// <summary>
    /// Runs once per file. Only the call that finds every entry finished stops the upload and shows
    /// the notification, so a batch yields one success message.
    /// </summary>
    public async Task OnTagAttachmentUploadSuccess(UploadSuccessEventArgs args)
    {
        var file = fileProgresses.FirstOrDefault(f => f.FileName == args.FileInfo.Name);
        if (file != null)
        {
            file.IsFinished = true;
        }
        if (fileProgresses.All(f => f.IsFinished))
        {
            StopUpload();

            NotificationReference.Show(new NotificationModel
            {
                Text = string.Format(ModelClientStrings.TagAttachmentUploadSuccess),
                ThemeColor = "success",
                CloseAfter = 5000
            });
        }

        // Every success triggers the reload request, not just the last one, and the request passes
        // through DebounceService with a one-second interval.
        await DebounceService.Debounce(LoadAttachments, TimeSpan.FromSeconds(1));
    }
    public async Task OnRowClick(GridRowClickEventArgs e)
    {
        // Requires a clicked field and a TagAttachment row item. The preview gets the full list
        // along with the clicked model.
        if (e?.Field != null && e.Item is TagAttachment model)
        {
            await tagAttachmentPreview.OpenAsync(CurrentTag, TagAttachments, model);
        }
    }
    public virtual string GetZipFileDownloadUrl()
    {
        // Shares the tag-id route shape with FileUploadUrl and ends in Zip; the download link in
        // the actions menu uses it.
        return $"/Model/TagAttachments/{CurrentTag.Id}/Zip";
    }
    #endregion

}
