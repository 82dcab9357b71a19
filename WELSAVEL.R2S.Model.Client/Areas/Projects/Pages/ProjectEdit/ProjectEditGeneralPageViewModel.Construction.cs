/*
 * Drives the general project edit page on a base entity view model. It holds the project being
 * edited, with its project groups and legacy flag, and keeps the slug as typed next to the URL
 * slug made from it. A view model with no UrlSlug treats the project as new, which picks the title
 * and rules out delete. Loaded data replaces Item through ReceiveWrapper.
 */
using Codify.Common.Utility;
using Codify.Common.Validation;
using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Core.Client.Dialogs;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit
{
    public partial class ProjectEditGeneralPageViewModel
    {
        private readonly IProjectAdminSource projectAdminSource;

        public ProjectEditGeneralPageViewModel(
            IProjectAdminSource projectAdminSource,
            NavigationManager navigationManager,
            BusyOverlayService busyOverlayService,
            PromptDialogService promptDialogService)
            : base(navigationManager, busyOverlayService, promptDialogService)
        {
            this.projectAdminSource = projectAdminSource;
        }

        [MustBeValid]
        public ProjectEditModel Item { get; private set; } = new();

        public IList<string> Regions { get; private set; } = new List<string>();

        public IList<ProjectGroupLookupModel> AvailableProjectGroups { get; private set; } = new List<ProjectGroupLookupModel>();

        public IList<ProjectGroupId> ProjectGroupIds { get; private set; } = new List<ProjectGroupId>();

        /// <summary>
        /// Gets or sets the project groups a new project is given to.
        /// </summary>
        public IEnumerable<ProjectGroupLookupModel> SelectedProjectGroups
        {
            // Returns the available groups whose id is in ProjectGroupIds, in the order of
            // AvailableProjectGroups; an id with no matching available group is dropped.
            get => AvailableProjectGroups.Where(x => ProjectGroupIds.Contains(x.ProjectGroupId));
            // A null value clears the selection instead of throwing.
            set => ProjectGroupIds = (value ?? Enumerable.Empty<ProjectGroupLookupModel>()).Select(x => x.ProjectGroupId).ToList();
        }

        /// <summary>
        /// The slug as typed, kept so that the field still shows text with no letter or digit while
        /// Item.UrlSlug is null.
        /// </summary>
        private string? slug;

        /// <summary>
        /// Gets or sets the URL slug as typed; the save makes the slug from it.
        /// </summary>
        [CannotBeEmpty]
        public string? Slug
        {
            // Before anything is typed, this shows the loaded project's slug.
            get => slug ?? Item.UrlSlug?.Value;
            set
            {
                slug = value;
                // Null, or text with no letter or digit such as "--", sets Item.UrlSlug to null;
                // otherwise UrlSlug.FromString makes the slug.
                Item.UrlSlug = value?.Any(char.IsLetterOrDigit) == true ? UrlSlug.FromString(value) : null;
            }
        }

        public bool IsLegacyProject
        {
            get => Item.IsLegacyProject;
            set => Item.IsLegacyProject = value;
        }

        /// <summary>
        /// Gives one option per DisplayMeasurementUnit value, described by its enum name.
        /// </summary>
        public IEnumerable<ValueAndDescription<DisplayMeasurementUnit>> DisplayUnits =>
            Enum.GetValues<DisplayMeasurementUnit>().Select(x => new ValueAndDescription<DisplayMeasurementUnit>(x, x.ToString()));

        /// <summary>
        /// A project is edited by the URL slug of its address; a new one has none.
        /// </summary>
        public override bool IsNew => UrlSlug is null;

        /// <summary>
        /// A new project cannot be deleted.
        /// </summary>
        public override bool CanDelete => !IsNew;

        public override bool CanSave => true;

        protected override string EntityTypeDescription => ModelClientStrings.Project;

        protected override string? EntityDisplayName => Item?.Title;

        /// <summary>
        /// Built from Item.UrlSlug, which the Slug setter keeps in step with the typed text.
        /// </summary>
        protected override string GeneratePageUrl() => $"model/projects/{Item.UrlSlug}/edit/general";

        protected override string GetPageTitle() => IsNew ? ModelClientStrings.ProjectEditLayout_NewTitle : ModelClientStrings.EditProject;

        public Task LoadOrCreateEntityAsync() => CreateOrLoadEntityAsync();

        public override Task DeleteAsync() => Delete();

        private void ReceiveWrapper(ProjectEditModel result)
        {
            Item = result;
        }
    }
}
