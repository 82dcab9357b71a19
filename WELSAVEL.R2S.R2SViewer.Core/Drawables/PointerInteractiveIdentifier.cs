using System;

namespace WELSAVEL.R2S.R2SViewer.Core.Drawables;

public partial class PointerInteractiveIdentifier
{
    private int id;             // The unique id of a single object.  Not all objects will set this value
    private int layer;          // The primary identifier of envelope, hotspot, cavity, detection, etc
    private string type;        // The secondary identification about the object.  Markup can be gathered and sized differently than Tag or Hotspot.  AssociatedAsset types will have an ispectionType variable associated with them
    private int? subType;       // The inspectionType associated with the object.  Inspections use premade identifiers as a standard.  These are saved in the envelope file.
    private string name;        // The literal name of the .obj file for Components.
    private Guid? modelUuid;    // For artifacts, the Modle.json file has the uuid
    private Guid? componentUuid;// For artifacts, the Modle.json file has the uuid

    /// <summary>
    /// The properties are separate from the fields; setting one later leaves the matching field
    /// unchanged. Id is 0 when built without an id.
    /// </summary>
    public int Id { get; set; }
    public int Layer { get; set; }
    public string Type { get; set; }
    public int? SubType { get; set; }
    public string Name { get; set; }
    public Guid? ModelUuid { get; set; }
    public Guid? ComponentUuid { get; set; }
}
