/*
 * Draws a breadcrumb trail for tags by building the render tree by hand from BreadcrumbItems. Each
 * item with a TagId becomes a clickable link showing a TagIcon and the item's name, and clicking
 * it passes that item to OnBreadcrumbClicked. Items without a TagId become plain labels. Both
 * kinds end with the same separator markup. The icon's dataset, badge and project come from
 * CurrentTag and CurrentProject, not from the item, so every link shows the same icon.
 */
using System.Collections.Generic;

using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.DataSource;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Client.Areas;
using WELSAVEL.R2S.Model.Client.Areas.Tags;
using WELSAVEL.R2S.Model.Client.Areas.Tags.Components;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.Tags;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

using Telerik.Blazor.Components;

using Telerik.Blazor.Components.Common;
using Telerik.DataSource;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components.TagBreadcrumb {
    public class TagBreadcrumb : ComponentBase {
        /// <summary>
        /// Added as a valueless attribute on each element this component opens, and repeated inside
        /// SeparatorMarkup, so the same style rules match elements built here and the raw separator
        /// markup.
        /// </summary>
        private const string ScopeAttribute = "b-octce9ylkf";
        /// <summary>
        /// Inserted as raw markup, not escaped text, after every breadcrumb group, including the
        /// last one.
        /// </summary>
        private const string SeparatorMarkup = "<span class=\"rotate-icon\" b-octce9ylkf><sup b-octce9ylkf><i class=\"fa-solid fa-slash\" b-octce9ylkf></i></sup></span>";

        private Project currentProject;
        [CascadingParameter]
        public Project CurrentProject { get => currentProject; set => currentProject = value; }

        private ProjectTagDatasetIconCache projectTagDatasetIconCache;
        [Parameter]
        public ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get => projectTagDatasetIconCache; set => projectTagDatasetIconCache = value; }

        private Tag currentTag;
        [Parameter]
        [EditorRequired]
        public Tag CurrentTag { get => currentTag; set => currentTag = value; }

        /// <summary>
        /// Read in list order; a null list renders only the empty outer breadcrumbs div.
        /// </summary>
        private IList<TagBreadcrumbItem> breadcrumbItems;
        [Parameter]
        public IList<TagBreadcrumbItem> BreadcrumbItems { get => breadcrumbItems; set => breadcrumbItems = value; }

        private EventCallback<TagBreadcrumbItem> onBreadcrumbClicked;
        [Parameter]
        public EventCallback<TagBreadcrumbItem> OnBreadcrumbClicked { get => onBreadcrumbClicked; set => onBreadcrumbClicked = value; }

        private IStringLocalizer<ModelClientStrings> loc;
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get => loc; set => loc = value; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "breadcrumbs");
            builder.AddAttribute(2, ScopeAttribute);

            if (BreadcrumbItems != null) {
                foreach (var item in BreadcrumbItems) {
                    // Items with a TagId get a clickable link and items without one get a plain
                    // label. Both branches use their own sequence numbers (3–21 and 22–30), so the
                    // renderer can tell which kind of group sits in each position when it compares
                    // renders.
                    if (item.TagId.HasValue) {
                        builder.OpenElement(3, "div");
                        builder.AddAttribute(4, "class", "breadcrumb-group");
                        builder.AddAttribute(5, ScopeAttribute);

                        builder.OpenElement(6, "a");
                        builder.AddAttribute(7, "class", "breadcrumb-link");
                        builder.AddAttribute(8, "type", "button");
                        // The lambda captures the foreach variable. C# gives each iteration its
                        // own copy, so each link reports its own item and not the last one.
                        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnBreadcrumbClicked.InvokeAsync(item)));
                        builder.AddAttribute(10, ScopeAttribute);

                        builder.OpenComponent<TagIcon>(11);
                        builder.AddComponentParameter(12, "Class", "me-1 mini-icon");
                        builder.AddComponentParameter(13, "ProjectTagDatasetIconCache", ProjectTagDatasetIconCache);
                        // The icon reads CurrentTag and CurrentProject. Any item with a TagId
                        // therefore needs both to be set and CurrentTag.TagDatasetId to have a
                        // value, or .Value throws while rendering.
                        builder.AddComponentParameter(14, "TagDatasetId", (TagDatasetId?)CurrentTag.TagDatasetId.Value);
                        builder.AddComponentParameter(15, "BadgeColour", CurrentTag.BadgeColour);
                        builder.AddComponentParameter(16, "BadgeText", CurrentTag.BadgeText);
                        builder.AddComponentParameter(17, "ProjectId", CurrentProject.ResourceId);
                        builder.CloseComponent();

                        // The markup space keeps the icon and the name apart in the link text.
                        builder.AddMarkupContent(18, " ");
                        builder.AddContent(19, item.Name);
                        builder.CloseElement();

                        builder.AddMarkupContent(20, " ");
                        builder.AddMarkupContent(21, SeparatorMarkup);
                        builder.CloseElement();
                    } else {
                        builder.OpenElement(22, "div");
                        builder.AddAttribute(23, "class", "breadcrumb-group");
                        builder.AddAttribute(24, ScopeAttribute);

                        builder.OpenElement(25, "label");
                        builder.AddAttribute(26, "class", "label-size");
                        builder.AddAttribute(27, ScopeAttribute);
                        // AddContent writes the name as escaped text, unlike the separator, which
                        // is added as raw markup.
                        builder.AddContent(28, item.Name);
                        builder.CloseElement();

                        builder.AddMarkupContent(29, " ");
                        builder.AddMarkupContent(30, SeparatorMarkup);
                        builder.CloseElement();
                    }
                }
            }

            // Closes the outer breadcrumbs div that was opened before the loop.
            builder.CloseElement();
        }
    }
}
