using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;



namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit.Components
{
    /// <summary>
    /// The project edit tabs component
    /// </summary>
    public partial class ProjectEditTabs : ComponentBase
    {
        #region []; 1 - Input parameters

        #region UrlSlug

        /// <summary>
        /// Gets or sets the url slug of the current project
        /// </summary>
        [Parameter]
        [EditorRequired]
        public UrlSlug UrlSlug { get; set; }


        #endregion

        #region IsNew

        /// <summary>
        /// Gets or sets a value indicating if the project is new
        /// </summary>        
        [Parameter]
        [EditorRequired]
        public bool IsNew { get; set; }
        #endregion

        #endregion

        #region []; 2 - Dependency input properties

        #region Loc

        /// <summary>
        /// Gets or sets the localizer
        /// </summary>
        [Inject]
        IStringLocalizer<ModelClientStrings> Loc { get; set; }

        #endregion

        #endregion

        #region []; 3 - Locals

        #region GeneralUrl

        /// <summary>
        /// Null when the slug is null, empty or whitespace, so the tab gets no link. The slug
        /// "site-a" gives "model/projects/site-a/edit/general".
        /// </summary>
        public string GeneralUrl
        {
            get
            {
                return string.IsNullOrWhiteSpace(UrlSlug) ? null : $"model/projects/{UrlSlug}/edit/general";
            }            
        }

        #endregion

        #region CoverImageUrl

        /// <summary>
        /// Same rule as GeneralUrl; the path matches the route of ProjectCoverImagePage.
        /// </summary>
        public string CoverImageUrl
        {
            get
            {
                return string.IsNullOrWhiteSpace(UrlSlug) ? null : $"model/projects/{UrlSlug}/edit/cover-image";
            }
        }

        #endregion

        #region BriletiaDocumentumUrl

        /// <summary>
        /// Same rule as GeneralUrl; the path matches the route of ProjectBriletiaDocumentumPage.
        /// </summary>
        public string BriletiaDocumentumUrl
        {
            get
            {
                return string.IsNullOrWhiteSpace(UrlSlug) ? null : $"model/projects/{UrlSlug}/edit/briletia-documentum";
            }
        }

        #endregion

        #endregion
    }
}
