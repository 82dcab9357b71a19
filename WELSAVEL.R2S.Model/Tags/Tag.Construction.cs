using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Tags
{
    public partial class Tag
    {
        /// <summary>
        /// Every tag keeps the project context it uses to load its metadata and schemas.
        /// </summary>
        public Tag(IProjectContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// The position of the datatag in world coordinates, when it has one.
        /// </summary>
        public Vector3D? Position { get; set; }
    }
}
