/*
 * Routed page for a tag's links tab, shown inside TagEditLayout, which works out on each parameter
 * change whether the current user may edit the tag's links.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Source;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit
{
    [Route("model/projects/{UrlSlug}/tags/{EditableEntityId:int}/edit/links")]
    [Layout(typeof(TagEditLayout))]
    public partial class TagEditLinksPage : ComponentBase
    {
        [CascadingParameter]
        public Project CurrentProject { get; set; }
        [Inject]
        protected SecurityContext SecurityContext { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Parameter]
        public int ProjectId { get; set; }

        [Parameter]
        public string UrlSlug { get; set; }

        [Parameter]
        public int EditableEntityId { get; set; }

        /// <summary>
        /// Built from the integer route segment; the :int constraint keeps non-numeric ids from
        /// matching this route.
        /// </summary>
        public TagId TagId => new TagId(EditableEntityId);

        public bool CanEdit { get; set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // The tag is fetched again whenever parameters are set, so moving to another tag
            // recomputes CanEdit.
            var tag = await this.CurrentProject.Tags.GetTag(this.TagId);

            // A tag in a dataset also needs that dataset's settings to allow editing both tags and
            // links; a tag in no dataset needs only the ManageTags permission.
            if (tag.TagDatasetId != null)
            {
                var settings = await this.CurrentProject.TagDatasets.GetTagDatasetSettings(tag.TagDatasetId.Value);
                this.CanEdit = this.SecurityContext.HasPermission(WELSAVEL.R2S.Core.DataTransfer.Security.Permission.ManageTags) && settings.CanEditTags && settings.CanEditLinks;
            }
            else
            {
                this.CanEdit = this.SecurityContext.HasPermission(WELSAVEL.R2S.Core.DataTransfer.Security.Permission.ManageTags);
            }
        }
    }
}
