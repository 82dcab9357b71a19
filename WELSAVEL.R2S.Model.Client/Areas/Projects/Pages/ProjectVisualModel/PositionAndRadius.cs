/*
 * Holds a point as three doubles plus a float radius. Position builds a fresh Vector3D from X, Y
 * and Z on every read.
 */
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public class PositionAndRadius
{
    private double x;
    private double y;
    private double z;
    private float radius;

    public double X { get; set; }

    public double Y { get; set; }

    public double Z { get; set; }

    public float Radius { get; set; }

    public Vector3D Position => new(X, Y, Z);
}
