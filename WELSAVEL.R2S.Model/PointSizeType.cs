/*
 * Ways a point's size is set; Fixed is the zero default value.
 */
namespace WELSAVEL.R2S.Model;

public enum PointSizeType
{
    Fixed,

    Attenuated,

    Adaptive
}
