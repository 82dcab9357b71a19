/*
 * Supplies the tab link addresses for editing one tag, built from the cascaded project's URL slug
 * and the tag id, together with flags the parent passes in.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagEdit.Components
{
    public partial class TagEditTabs : ComponentBase
    {
        [CascadingParameter]
        public Project CurrentProject { get; set; }

        [Parameter, EditorRequired]
        public TagId? TagId { get; set; }

        [Parameter,EditorRequired]
        public bool IsNew { get; set; } = false;

        [Parameter, EditorRequired]
        public bool IsBriletiaDocumentumEnabled { get; set; } = false;

        /// <summary>
        /// Each address is /model/projects/{slug}/tags/{id}/edit/ followed by a tab segment;
        /// reading one before CurrentProject is cascaded throws when UrlSlug is read.
        /// </summary>
        public string DetailsUrl => "/model/projects/" + CurrentProject.UrlSlug + "/tags/" + TagId + "/edit/general";

        public string TagLinksUrl => "/model/projects/" + CurrentProject.UrlSlug + "/tags/" + TagId + "/edit/links";

        public string BriletiaDocumentumUrl => "/model/projects/" + CurrentProject.UrlSlug + "/tags/" + TagId + "/edit/briletia-documentum";

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    }
}
