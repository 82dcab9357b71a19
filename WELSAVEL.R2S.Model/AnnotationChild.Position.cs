/*
 * Gives each annotation child an optional world position; null means it has none.
 */
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model;

public partial class AnnotationChild
{
    public Vector3D? Position { get; set; }
}
