/*
 * Converts between Vector3Dto and Vector3D by copying X, Y and Z, and keeps a parameterless
 * constructor beside the converting one.
 */
using WELSAVEL.R2S.Core.DataTransfer;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public partial class Vector3Dto
{
    public Vector3Dto()
    {
    }

    public Vector3Dto(Vector3D vector)
    {
        X = vector.X;
        Y = vector.Y;
        Z = vector.Z;
    }

    public static Vector3Dto FromVector3D(Vector3D vector) => new Vector3Dto(vector);

    public Vector3D ToVector3D() => new Vector3D(X, Y, Z);
}
