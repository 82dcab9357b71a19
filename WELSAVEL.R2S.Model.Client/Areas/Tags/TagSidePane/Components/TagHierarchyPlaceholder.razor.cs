/*
 * Holds the inputs for rendering one placeholder entry in the tag hierarchy. These are the item to
 * show and an OnSelect callback taking a nullable tag id, plus an injected localizer for text.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.Tags.Interface;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Telerik.Blazor.Components;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components
{
    public partial class TagHierarchyPlaceholder : ComponentBase
    {
        #region Injections

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; } = default!;

        #endregion Injections

        #region Parameters

        [Parameter]
        public virtual ITagHierarchyItem Item { get; set; } = default!;

        [Parameter]
        public EventCallback<TagId?> OnSelect { get; set; }

        #endregion Parameters
    }
}
