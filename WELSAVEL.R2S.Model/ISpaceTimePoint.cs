using System;

namespace WELSAVEL.R2S.Model;

/// <summary>
/// A point placed in both space and time. Implementers without a position inherit the null default.
/// </summary>
public interface ISpaceTimePoint
{
    DateTime? DateTime { get; set; }

    /// <summary>
    /// Where the point is in world coordinates, when known (a hotspot's <see cref="Hotspot.Position"/>).
    /// </summary>
    WELSAVEL.R2S.Core.DataTransfer.Vector3D? Position => null;
}
