/*
 * Modal preview for one tag's attachments, with stepping through the list and zooming and panning
 * an image. OpenAsync stores the tag and attachment list, selects the given attachment, makes the
 * modal visible and re-renders. The navigation flags are computed from TagAttachmentIndex against
 * the list's size. The zoom flags come from one shared condition.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Client.Services;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components.TagAttachmentPreviews
{
    public partial class TagAttachmentPreview : ComponentBase
    {
        #region CONSTANTS

        private const string ImageType = "file-image";
        private const string PdfType = "file-pdf";
        private const string VideoType = "file-video";
        private const string FileType = "file";
                        
        #endregion

        #region PARAMETERS

        [CascadingParameter]
        public Project CurrentProject { get; set; }

        [Inject]
        protected IConfiguration Configuration { get; set; }

        [Inject]
        public IJSRuntime JSRuntime { get; set; }
        #endregion

        #region PROPERTIES

        public string ModalTitle { get; private set; }
        public string TagAttachmentDateString { get; private set; }
        public bool IsVisible { get; private set; }
        protected Tag Tag { get; private set; }
        public IList<TagAttachment> TagAttachments { get; private set; }
        public int TagAttachmentIndex { get; private set; }
        public TagAttachment TagAttachment { get; private set; }
        public string SourceType { get; private set; }
        public string Source { get; private set; }
        public string FileExtension { get; private set; }

        public bool CanNavigatePrevious => TagAttachmentIndex > 0;

        /// <summary>
        /// When TagAttachments is null, the lifted comparison is false. With three attachments,
        /// index 1 allows next and index 2 does not.
        /// </summary>
        public bool CanNavigateNext => TagAttachmentIndex < TagAttachments?.Count - 1;

        /// <summary>
        /// Zoom in and zoom out read the same value, so they are enabled or disabled together.
        /// </summary>
        public bool CanZoomIn => CanZommOutOrIn;

        public bool CanZoomOut => CanZommOutOrIn;

        /// <summary>
        /// The image renders pixelated from zoom level 4 upward: 3.5 gives false and 4 gives true.
        /// </summary>
        public bool ShouldRenderPixelated => zoomLevel >= 4;

        private readonly DebounceService debounceService;

        #endregion

        #region FIELDS

        /// <summary>
        /// Zoom and pan state for the previewed image. zoomLevel also drives ShouldRenderPixelated.
        /// </summary>
        private double zoomLevel;
        private double imageOffsetLeft;
        private double imageOffsetTop;
        private Vector2D? pointerDownClient;
        private bool isMouseDown;
        #endregion

        #region METHODS

        /// <summary>
        /// TagAttachments is assigned before SetTagAttachment runs, so that call sees the new list
        /// and not the one from an earlier open. InvokeAsync queues StateHasChanged on the
        /// component's dispatcher, so callers outside its render context can open the preview.
        /// </summary>
        public virtual async Task OpenAsync(Tag tag, IList<TagAttachment> tagAttachments, TagAttachment tagAttachment)
        {
            Tag = tag;
            TagAttachments = tagAttachments;
            SetTagAttachment(tagAttachment);
            IsVisible = true;

            await InvokeAsync(StateHasChanged);
        }

        #endregion

        #region INJECTED

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        #endregion

    }
}
