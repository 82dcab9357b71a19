/*
 * Wraps the tag edit pages in the project edit layout. After each render it re-reads the tag id
 * from the route, refreshes whether the BriletiaDocumentum feature is enabled for the project and,
 * for an existing tag, loads its name for the title. The isLoading flag keeps an after-render call
 * that arrives during a load from starting a second one, and Title is null while a load is in
 * progress. A failed name lookup sends the user back to the project page.
 */
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Plugins.BriletiaDocumentum.Client.Model;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit
{
    [Layout(typeof(ProjectModelEditLayout))]
    public partial class TagEditLayout : LayoutComponentBase
    {
        private RouteData routeData;

        [CascadingParameter]
        public Project CurrentProject { get; set; }

        private TagId? tagId;
        public TagId? TagId
        {
            get { return this.tagId; }
            set { this.tagId = value; }
        }

        private bool isBriletiaDocumentumEnabled;
        public bool IsBriletiaDocumentumEnabled
        {
            get { return this.isBriletiaDocumentumEnabled; }
            set { this.isBriletiaDocumentumEnabled = value; }
        }

        private string tagName;
        public string TagName
        {
            get { return this.tagName; }
            set { this.tagName = value; }
        }

        private bool isLoading = false;
        private bool isLoaded = false;

        public string Title
        {
            get
            {
                if (isLoading)
                {
                    return null;
                }
                // The edit title uses the localized text as a format string with TagName as its
                // argument; TagName stays null until SetTagName completes.
                return IsNew ? Loc["TagEdit.Title.New"] : string.Format(Loc["TagEdit.Title.Edit"], TagName);
            }
        }

        /// <summary>
        /// A missing id, or one that compares below TagId.New, counts as a new tag.
        /// </summary>
        private bool IsNew => !TagId.HasValue || TagId < WELSAVEL.R2S.Core.DataTransfer.Ids.TagId.New;

        private Notification notification;
        public Notification NotificationReference
        {
            get => notification;
            set => notification = value;
        }

        [Inject]
        private IBriletiaDocumentumSource BriletiaDocumentumSource { get; set; }

        [Inject]
        private ErrorService ErrorService { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        private async Task SetTagName()
        {
            // Only called when TagId has a value, so .Value does not throw here.
            TagName = await CurrentProject.Tags.GetTagName(TagId.Value);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // isLoading is set and cleared within one call, so this only skips after-render calls
            // that arrive while the awaits below are still pending.
            if (isLoading)
            {
                return;
            }

            var previousTagId = TagId;
            TagId = GetTagIdFromRoute();
            isLoading = true;

            // The feature flag is refreshed on every after-render pass, before the tag name is
            // loaded.
            await TryGetIsBriletiaDocumentumEnabled();

            if (TagId.HasValue)
            {
                await ErrorService.WithErrorHandlingAsync(SetTagName, ex =>
                {
                    // If the name cannot be loaded, leave the tag editor for the project page.
                    NavigationManager.NavigateTo("/model/projects/" + CurrentProject.UrlSlug);
                });

                isLoaded = true;
                isLoading = false;
            }
            else
            {
                isLoaded = true;
                isLoading = false;
            }

            // Re-rendering only on the first render or when the route's tag changed stops a loop:
            // the render caused by StateHasChanged runs this method again, finds the same TagId
            // and does not re-render, though it still reloads the data.
            if (firstRender || previousTagId != TagId)
            {
                StateHasChanged();
            }
        }

        private async Task TryGetIsBriletiaDocumentumEnabled(bool tryAgain = true)
        {
            await ErrorService.WithErrorHandlingNoDialogAsync(async () =>
            {
                IsBriletiaDocumentumEnabled = await BriletiaDocumentumSource.GetIsEnabled(CurrentProject.UrlSlug);
            },
            async ex =>
            {
                // Passing false on the retry allows at most two calls in total; any other
                // exception leaves IsBriletiaDocumentumEnabled at its previous value.
                if (tryAgain && ex is Core.Client.Contexts.ServiceUnauthorizedException)
                {
                    // If service unauthorized, try again
                    await TryGetIsBriletiaDocumentumEnabled(false);
                }
            });
        }
    }
}
