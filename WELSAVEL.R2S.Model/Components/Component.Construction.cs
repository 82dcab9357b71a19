/*
 * Builds a component around its project context and adds optional position, orientation and scale
 * vectors, each null when unknown.
 */
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Model.Source;

namespace WELSAVEL.R2S.Model.Components
{
    public partial class Component
    {
        public Component(IProjectContext context)
        {
            this.projectContext = context;
        }

        public Vector3D? Position { get; set; }

        public Vector3D? Orientation { get; set; }

        public Vector3D? Scale { get; set; }
    }
}
