/*
 * Blazor component that takes a required tag and a cascaded project and, after each parameter
 * update, records the tag instance it last saw, setting a render flag when a different instance
 * arrives.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components
{
    public partial class TagBriletiaDocumentumTab : ComponentBase
    {
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

        [CascadingParameter]
        public Project CurrentProject { get; set; } = default!;

        [Parameter]
        [EditorRequired]
        public Tag CurrentTag { get; set; } = default!;
        private Tag lastSeenTag = default!;

        private bool shouldRenderBlazor = true;

        protected override async System.Threading.Tasks.Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Casting both sides to object makes this a reference comparison that bypasses any ==
            // overload on Tag, so an equal but distinct Tag instance still counts as a change.
            if ((object)lastSeenTag != (object)CurrentTag)
            {
                lastSeenTag = CurrentTag;
                shouldRenderBlazor = true;
            }
        }
    }
}
