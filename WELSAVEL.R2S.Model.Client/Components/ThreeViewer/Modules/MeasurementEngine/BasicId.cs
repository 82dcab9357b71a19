using System;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;

/// <summary>
/// The id of a viewer object that has no stored id, made from a new <see cref="Guid"/>.
/// </summary>
public class BasicId : IId
{
    private readonly Guid guid;

    public BasicId(Guid guid)
    {
        this.guid = guid;
    }

    /// <summary>
    /// Value is the Guid's hash, so two different ids can share a Value; Equals and GetHashCode go
    /// by the full Guid.
    /// </summary>
    public int Value => guid.GetHashCode();

    public override bool Equals(object obj) => obj is BasicId other && other.guid == guid;

    public override int GetHashCode() => guid.GetHashCode();

    public override string ToString() => guid.ToString();
}
