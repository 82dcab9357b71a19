using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model
{
    public partial class MarkupPolygon
    {
        /// <summary>
        /// Same value as MarkupPolygonId. IsNew treats a null id or a negative one as unsaved.
        /// </summary>
        public MarkupPolygonId? Id => MarkupPolygonId;

        /// <summary>
        /// A markup kept for the build tools only: it is not drawn for other users.
        /// </summary>
        public bool HideInViewer { get; set; }

        /// <summary>
        /// A markup being drawn that is not saved yet (it has no id, or the temporary negative one).
        /// </summary>
        public bool IsNew => MarkupPolygonId is null || MarkupPolygonId.Value.Value < 0;
    }
}
