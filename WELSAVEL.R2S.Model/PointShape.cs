/*
 * Shapes a drawn point can take; Square is the zero default value.
 */
namespace WELSAVEL.R2S.Model;

public enum PointShape
{
    Square,

    Circle,

    Parabolic
}
