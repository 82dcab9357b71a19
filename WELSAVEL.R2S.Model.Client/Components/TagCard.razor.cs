/*
 * Supplies a card for one tag: the item, the selected tag id, callbacks for select, position and
 * delete, an optional position, a search term, a delete flag and the project cascaded from an
 * ancestor. Two values are derived from the item and project: an icon name chosen by
 * Item.IsHidden, and a fill colour as a Win32 integer taken from the first dataset found in a
 * fixed fallback order.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages;
using WELSAVEL.R2S.Model.Tags.Interface;
using System.Drawing;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class TagCard : ComponentBase
    {
        private string id;
        private ITagCard item;
        private TagId? selectedTagId;
        private EventCallback<TagId?> onSelect;
        private EventCallback<ITagCard> onPositionClick;
        private EventCallback<ITagCard> onDeleteClick;
        private Vector3D? position;
        private Project currentProject;
        private string? searchTerm;
        private bool? canDelete;
        private ProjectTagDatasetIconCache projectTagDatasetIconCache;

        [Parameter] public string Id { get => id; set => id = value; }
        [Parameter] public virtual ITagCard Item { get => item; set => item = value; }
        [Parameter] public TagId? SelectedTagId { get => selectedTagId; set => selectedTagId = value; }
        [Parameter] public EventCallback<TagId?> OnSelect { get => onSelect; set => onSelect = value; }
        [Parameter] public EventCallback<ITagCard> OnPositionClick { get => onPositionClick; set => onPositionClick = value; }
        [Parameter] public EventCallback<ITagCard> OnDeleteClick { get => onDeleteClick; set => onDeleteClick = value; }
        [Parameter] public virtual Vector3D? Position { get => position; set => position = value; }
        /// <summary>
        /// Filled by an ancestor's cascading value rather than an attribute; iconFillColour
        /// dereferences it, so it must be present before that is read.
        /// </summary>
        [CascadingParameter] public Project CurrentProject { get => currentProject; set => currentProject = value; }
        [Parameter] public string SearchTerm { get => searchTerm; set => searchTerm = value; }
        [Parameter] public bool? CanDelete { get => canDelete; set => canDelete = value; }
        [Inject] private ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get => projectTagDatasetIconCache; set => projectTagDatasetIconCache = value; }

        /// <summary>
        /// A visible tag gets the Open icon and a hidden tag gets the Closed icon; Item must be
        /// non-null.
        /// </summary>
        public string iconResourceName => !Item.IsHidden
                                            ? MxConst.IconNames.Tags.Open
                                            : MxConst.IconNames.Tags.Closed;

        /// <summary>
        /// The first non-null source wins: the cached dataset icon for this project and tag, then
        /// the tag's primary associated dataset, then the project's
        /// InitialMetadataAssociatedDataset. ToWin32 packs the colour as R | G&lt;&lt;8 |
        /// B&lt;&lt;16, so pure red (255,0,0) gives 255 and pure blue (0,0,255) gives 16711680.
        /// </summary>
        int iconFillColour => ColorTranslator.ToWin32((projectTagDatasetIconCache.GetProjectTagDatasetIcon(CurrentProject, item)
                                ?? item.GetPrimaryAssociatedDataset(CurrentProject)
                                ?? CurrentProject.InitialMetadataAssociatedDataset)
                              .ConsolidatedColour);

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }
    }
}
