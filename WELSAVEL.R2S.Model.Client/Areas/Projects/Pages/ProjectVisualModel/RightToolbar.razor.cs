/*
 * Supports a right-hand toolbar in the visual project model whose look depends on a shared
 * RightToolbarTabState. The toolbar's computed properties read ActiveTab: the tag button is
 * enabled only on the Image tab, and two CSS classes mark the Tags tab as active. Every assignment
 * to ActiveTab raises RightToolBarActiveTabChanged.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel
{
    using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;
    using WELSAVEL.R2S.Model.Client.Components.Modality;
    using WELSAVEL.R2S.Model.Client.Localisation;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Localization;
    using System;

    public partial class RightToolbar : ComponentBase
    {
        [Inject]
        public ModalManager ModalManager { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        public TagCacheManager TagCacheManager { get; set; }

        [CascadingParameter]
        public virtual Project CurrentProject { get; set; }

        [Parameter]
        [EditorRequired]
        public TagSidePane TagSidePane { get; set; }

        [Parameter]
        [EditorRequired]
        public RenderFragment RightToolbarTabs { get; set; }

        [Parameter]
        [EditorRequired]
        public RightToolbarTabState TabState { get; set; }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        /// <summary>
        /// The button is enabled only for the Image tab, so it is disabled even while the Tags tab
        /// itself is open.
        /// </summary>
        public bool IsTagButtonEnabled { get { return (TabState.ActiveTab == RightToolbarTabEnum.Image); } }

        public string TagHighlightClass
        {
            get
            {
                // For any tab other than Tags this returns an empty string, not null.
                return (TabState.ActiveTab == RightToolbarTabEnum.Tags) ? "currently-active-tab" : "";
            }
        }

        public string TabsClass
        {
            get
            {
                return (TabState.ActiveTab == RightToolbarTabEnum.Tags) ? "tag-active" : "";
            }
        }

        public bool IsEditingTag
        {
            get
            {
                // This reads the TagSidePane parameter and its CurrentTagHandler on every access,
                // so both must already be set.
                return TagSidePane.CurrentTagHandler.TagMode == TagMode.On;
            }
        }
    }

    public class RightToolbarTabState
    {
        private RightToolbarTabEnum activeTab;

        public RightToolbarTabEnum ActiveTab
        {
            get { return activeTab; }
            set
            {
                activeTab = value;
                // The event fires on every set, even when the value has not changed, and the
                // null-conditional call skips it when nothing has subscribed.
                RightToolBarActiveTabChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler<EventArgs> RightToolBarActiveTabChanged;
    }
}
