/*
 * Identifies a pointer-interactive object by id, layer and type, with an optional subtype, name
 * and model and component UUIDs; each value goes into both a field and a property.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public partial class PointerInteractiveIdentifier
{
    /// <summary>
    /// Used when the identifier is read back from the browser.
    /// </summary>
    public PointerInteractiveIdentifier()
    {
    }

    public PointerInteractiveIdentifier(IId? id, Layer layer, string type, int? subType = null, string name = null, Guid? modelUuid = null, Guid? componentUuid = null)
    {
        // A null id becomes 0.
        Id = this.id = id?.Value ?? 0;
        // The layer enum is stored as its integer value.
        Layer = this.layer = (int)layer;
        Type = this.type = type;
        SubType = this.subType = subType;
        Name = this.name = name;
        ModelUuid = this.modelUuid = modelUuid;
        ComponentUuid = this.componentUuid = componentUuid;
    }
}
