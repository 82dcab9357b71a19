/*
 * Routable page for a tag's briletia-documentum section, shown inside TagEditLayout, which binds
 * the tag id and project slug from the route and receives the tag name as a cascaded value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit
{
    [Route("model/projects/{UrlSlug}/tags/{EditableEntityId:int}/edit/briletia-documentum")]    
    [Layout(typeof(TagEditLayout))]
    public partial class TagBriletiaDocumentumPage : ComponentBase
    {
        /// <summary>
        /// Bound from the {EditableEntityId:int} segment, so on this route it always holds an int.
        /// </summary>
        [Parameter]
        public int? EditableEntityId { get; set; }

        [Parameter]
        public int ProjectId { get; set; }

        [Parameter]
        public string UrlSlug { get; set; }

        [CascadingParameter]
        public string TagName { get; set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    }
}
