/*
 * Camera contract exposing projection and world matrices with their inverses, plus mostly
 * asynchronous operations to aim, rotate, zoom and position the camera and to recompute its
 * matrices.
 */
using System.Numerics;
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.R2SViewer.Core.Cameras;

public interface IR2SCamera
{
    Matrix4x4 ProjectionMatrix { get; }

    Matrix4x4 ProjectionMatrixInverse { get; }

    Matrix4x4 MatrixWorld { get; }

    Matrix4x4 MatrixWorldInverse { get; }

    Task LookAt(double x, double y, double z);

    Task UpdateProjectionMatrix();

    Task UpdateMatrixWorld(bool force = false);

    IR2SLayers Layers { get; }

    Task SetRotation(double pitch, double roll, double yaw, string order);

    Task SetZoom(double zoom);

    void SetPosition(Vector3D position);

    Task<Vector3D> GetPosition();
}
