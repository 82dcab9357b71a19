/*
 * Holds the parameters of a toolbar side panel: title text, separate body, breadcrumb and button
 * fragments, the tab it represents and optional callbacks. A close request first checks IsOpen,
 * then asks the optional ComfirmCanClose delegate, then calls CompleteClose and finally Refresh.
 */
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class RightToolbarPanel : ComponentBase
    {
        [Parameter] public string Title { get; set; }

        [Parameter] public string TitleTooltip { get; set; }

        /// <summary>
        /// https://learn.microsoft.com/en-us/aspnet/core/blazor/components/templated-components?view=aspnetcore-7.0#template-component-with-multiple-render-fragments
        /// </summary>
        [Parameter, EditorRequired] public RenderFragment BodyContent { get; set; }

        [Parameter] public RenderFragment BreadcrumbContent { get; set; }

        [Parameter] public RenderFragment ButtonContent { get; set; }

        [Parameter] public string Style { get; set; }

        [Parameter] public Func<Task<bool>> ComfirmCanClose { get; set; }
        [Parameter, EditorRequired] public Areas.Projects.Pages.ProjectVisualModel.RightToolbarTabState TabState { get; set; }
        [Parameter, EditorRequired] public Areas.Projects.Pages.ProjectVisualModel.RightToolbarTabEnum TabType { get; set; }
        [Parameter] public Action Refresh { get; set; }

        public event EventHandler<bool> PanelVisiblityChanged;

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
        
        /// <summary>
        /// Returns early when the panel is not open. Refresh is invoked whether or not the close
        /// was confirmed, so the parent re-renders even after a veto.
        /// </summary>
        async void CloseBackClickHandler()
        {
            if (!IsOpen)
            {
                return;
            }

            if (await TryCanClose())
            {
                CompleteClose();
            }

            Refresh?.Invoke();
        }

        /// <summary>
        /// When no ComfirmCanClose delegate is supplied, a completed true task stands in, so
        /// closing is allowed by default.
        /// </summary>
        async Task<bool> TryCanClose()
        {
            return await (ComfirmCanClose?.Invoke() ?? Task.FromResult(true));
        }

        /// <summary>
        /// Only this component can change IsOpen; parents can read it but cannot set it.
        /// </summary>
        public bool IsOpen { get; private set; }
    }
}
