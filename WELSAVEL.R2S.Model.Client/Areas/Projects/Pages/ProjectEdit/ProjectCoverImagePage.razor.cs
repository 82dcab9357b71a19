/*
 * Code-behind for a project's cover-image edit page, open only to users with the ManageProjects
 * permission. On initialization it turns the route id into a UrlSlug on the view model and then
 * has the view model load or create the entity. Saving also goes through the view model. Both
 * view-model calls are passed as delegates to ErrorService.WithErrorHandlingAsync, so the page
 * itself catches nothing.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectEdit
{
    using WELSAVEL.R2S.Core.Client.Authentication;
    using WELSAVEL.R2S.Core.Client.Contexts;
    using WELSAVEL.R2S.Core.Client.Localisation;
    using WELSAVEL.R2S.Core.Client.Pages;
    using WELSAVEL.R2S.Core.Client.Services;
    using WELSAVEL.R2S.Core.DataTransfer;
    using WELSAVEL.R2S.Core.DataTransfer.Security;
    using WELSAVEL.R2S.Model.Client.Localisation;
    using WELSAVEL.R2S.Model.DataTransfer;
    using Microsoft.AspNetCore.Components;
    using Microsoft.Extensions.Localization;
    using Microsoft.Extensions.Options;
    using System.Threading.Tasks;

    [Route("model/projects/{EditableEntityId}/edit/cover-image")]
    [RequireAuthentication(Permission = Permission.ManageProjects)]
    [Layout(typeof(ProjectEditLayout))]
    public partial class ProjectCoverImagePage : ComponentBase
    {
        [Inject]
        public ErrorService ErrorService { get; set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        private string editableEntityId;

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

        protected override async Task OnInitializedAsync()
        {
            // continueOnCapturedContext: true keeps the rest of the method on the renderer's
            // synchronization context, the same as a plain await would.
            await base.OnInitializedAsync().ConfigureAwait(continueOnCapturedContext: true);

            // The slug is assigned before the load call takes no arguments, so this property is
            // the only way shown here for the view model to learn which project to load.
            this.ViewModel.UrlSlug = UrlSlug.FromString(EditableEntityId);
            await LoadOrCreateEntityAsync();
        }

        private async Task LoadOrCreateEntityAsync()
        {
            await ErrorService.WithErrorHandlingAsync(() => ViewModel.LoadOrCreateEntityAsync()).ConfigureAwait(continueOnCapturedContext: true);
        }

        /// <summary>
        /// This is the public save entry point; it awaits the view model's TrySaveAsync through the
        /// same error wrapper that loading uses.
        /// </summary>
        public async Task TrySaveAsync()
        {
            await ErrorService.WithErrorHandlingAsync(() => ViewModel.TrySaveAsync()).ConfigureAwait(continueOnCapturedContext: true);
        }
    }
}
