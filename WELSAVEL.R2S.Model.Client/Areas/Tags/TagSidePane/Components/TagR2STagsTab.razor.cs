/*
 * Lets the user link the current tag to tags from other datasets and offers a nearby-items action.
 * Candidate tags are fetched from the project's tag context and filtered against the current tag
 * and against the links already shown in the tagLinksPanel reference. Saving adds the selected ids
 * through the project's TagConnections, then refreshes that panel and hides the link section. The
 * panel reference must already be set before saving or filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.DataSource;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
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
    public partial class TagR2STagsTab : ComponentBase, IDisposable {
        private bool isLinkSectionVisible;

        private ProjectTagDatasetIconCache projectTagDatasetIconCache;
        [Inject]
        protected ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get => projectTagDatasetIconCache; set => projectTagDatasetIconCache = value; }

        /// <summary>
        /// Ids picked in the link dropdown. They are passed unchanged to TagConnections.Add
        /// together with the current tag's id.
        /// </summary>
        private List<TagId> selectedTagsToLink = new();

        private SecurityContext security;
        [Inject]
        public SecurityContext Security { get => security; set => security = value; }

        private ModalManager modalManager;
        [Inject]
        public ModalManager ModalManager { get => modalManager; set => modalManager = value; }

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

        private EventCallback<TagId?> changeTag;
        [Parameter]
        [EditorRequired]
        public EventCallback<TagId?> ChangeTag { get => changeTag; set => changeTag = value; }

        private EventCallback<Vector3D> proximityButtonClicked;
        [Parameter]
        [EditorRequired]
        public EventCallback<Vector3D> ProximityButtonClicked { get => proximityButtonClicked; set => proximityButtonClicked = value; }

        /// <summary>
        /// Set once the linked-tags panel has rendered. The ! uses below assume that has happened.
        /// </summary>
        private TagLinks? tagLinksPanel;

        private FeaturesSettings featuresSettings;
        [Inject]
        private FeaturesSettings FeaturesSettings { get => featuresSettings; set => featuresSettings = value; }

        private IStringLocalizer<ModelClientStrings> loc;
        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get => loc; set => loc = value; }

        public bool HasPosition {
            get {
                // Requires CurrentTag to be non-null; a tag with a null Position counts as having
                // no position.
                return CurrentTag.Position != null;
            }
        }

        public bool CanViewNearbyItems {
            get {
                // The nearby-items action needs both the feature flag and a position, so a tag
                // without a position never offers it, whatever the flag says.
                return FeaturesSettings.Tags.CanViewNearbyItems && HasPosition;
            }
        }

        public bool CanEditLinks {
            get {
                return true;
            }
        }

        void IDisposable.Dispose() {
        }

        /// <summary>
        /// The order matters: after the save, the refresh reloads the panel's items with the new
        /// links, and FilterTagsToConnect later excludes those links. Only then is the section
        /// hidden.
        /// </summary>
        private async Task SaveTagLinks() {
            await CurrentProject.TagConnections.Add(CurrentTag.TagId!.Value, selectedTagsToLink);

            await tagLinksPanel!.Refresh();

            HideTagLinkSection();
        }

        /// <summary>
        /// Keeps tags from other datasets that are not the current tag and not already linked,
        /// sorted by name. Traced: A from the same dataset, B already linked, and C from another
        /// dataset gives only C.
        /// </summary>
        private async Task<System.Collections.IEnumerable> FilterTagsToConnect(PageSortFilterParameters parameters) {
            try {
                var results = await CurrentProject.Context.Tags.FindAll(parameters);

                // A HashSet gives a fast membership check for each result. Results must have a
                // TagId, because .Value is read below.
                var alreadyLinkedTags = tagLinksPanel!.ViewModel.Items.Select(x => x.TagId).ToHashSet();

                return results
                    .Where(x => x.TagDatasetId != CurrentTag.TagDatasetId)
                    .Where(x => x.TagId != CurrentTag.TagId)
                    .Where(it => !alreadyLinkedTags.Contains(it.TagId!.Value))
                    .OrderBy(x => x.Name);
            } catch (Exception) {
                // Any failure, including a null panel reference, gives an empty list instead of an
                // error in the dropdown.
                return Enumerable.Empty<Tag>();
            }
        }

        protected async Task OnTagDropDownReadHandler(MultiSelectReadEventArgs args) {
            // Searches only when the user has entered a filter. It always asks for page 1 with 50
            // rows; without a filter, args.Data is left as it was.
            if (args.Request.Filters.Count > 0) {
                args.Request.Page = 1;
                args.Request.PageSize = 50;

                args.Data = await SearchAsync(args.Request.ToFilterParameters<Tag>());
            }
        }
    }
}
