/*
 * Loads the current tag's metadata each time parameters are set, then compares the tag with the
 * one seen last time to decide whether a new render is wanted. shouldRender is set to true only
 * when a different, non-null tag arrives. IsLoaded becomes true once the first non-null tag is
 * seen.
 */
using System;
using System.Threading.Tasks;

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
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

using Telerik.Blazor.Components;

using Telerik.Blazor.Components.Common;
using Telerik.DataSource;

namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components {
    public partial class TagMetadataTab : ComponentBase {
        /// <summary>
        /// Holds the tag from the previous parameter pass, so a pass with the same tag can be told
        /// apart from one where the tag changed.
        /// </summary>
        private Tag lastSeenTag;
        private bool shouldRender;

        private Project currentProject;
        [CascadingParameter]
        public Project CurrentProject { get => currentProject; set => currentProject = value; }

        private Tag currentTag;
        [Parameter]
        [EditorRequired]
        public Tag CurrentTag { get => currentTag; set => currentTag = value; }

        private TagDatasetSettings tagDatasetSettings;
        [Parameter]
        [EditorRequired]
        public TagDatasetSettings TagDatasetSettings { get => tagDatasetSettings; set => tagDatasetSettings = value; }

        /// <summary>
        /// Set to true once a non-null tag has been seen. Nothing here sets it back to false, even
        /// when CurrentTag later becomes null.
        /// </summary>
        private Boolean isLoaded = false;
        public Boolean IsLoaded { get => isLoaded; set => isLoaded = value; }

        private IStringLocalizer<ModelClientStrings> loc;
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get => loc; set => loc = value; }

        protected override async Task OnParametersSetAsync() {
            shouldRender = false;

            // GetMetadata is awaited on every pass, even when the tag has not changed, and it runs
            // before the comparison.
            if (CurrentTag != null) await CurrentTag.GetMetadata();

            // Traced: tag A arrives, so shouldRender is true; A arrives again, so it is false;
            // null arrives, so lastSeenTag becomes null and shouldRender stays false.
            if (lastSeenTag == CurrentTag) {
                shouldRender = false;
            } else {
                lastSeenTag = CurrentTag;

                if (CurrentTag == null) {
                    shouldRender = false;
                } else {
                    IsLoaded = true;
                    shouldRender = true;
                }
            }
        }
    }
}
