/*
 * Code-behind for a Blazor page at model/projects/{EditableEntityId}/edit/briletia-documentum,
 * shown inside ProjectEditLayout, which keeps the route's entity id in a backing field and offers
 * a localizer and a UrlSlug to its markup.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit
{
    using WELSAVEL.R2S.Core.Client.Contexts;
    using WELSAVEL.R2S.Core.Client.Pages;
    using WELSAVEL.R2S.Core.DataTransfer;
    using WELSAVEL.R2S.Model.Client.Localisation;
    using WELSAVEL.R2S.Model.DataTransfer;
    using Microsoft.Extensions.Logging;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.Extensions.Localization;
    using Microsoft.Extensions.Options;
    using Microsoft.AspNetCore.Http;
    using Telerik.Blazor;
    using Telerik.Blazor.Components;
    using Telerik.SvgIcons;
    using WELSAVEL.R2S.Core.Client.Authentication;

    [Route("model/projects/{EditableEntityId}/edit/briletia-documentum")]
    [Layout(typeof(ProjectEditLayout))]
    
    public partial class ProjectBriletiaDocumentumPage : ComponentBase
    {
        private string editableEntityId;

        /// <summary>
        /// Only this class can assign the slug, because the setter is private.
        /// </summary>
        public UrlSlug UrlSlug { get; private set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        /// <summary>
        /// Blazor fills this from the {EditableEntityId} route segment, and the value is stored
        /// exactly as given, with no parsing or checks.
        /// </summary>
        [Parameter]
        public string EditableEntityId
        {
            get
            {
                return editableEntityId;
            }
            set 
            {
                editableEntityId = value;
            }
        }
    }
}
