namespace WELSAVEL.R2S.Model;

/// <summary>
/// The kind of a component's bounding box, as the server numbers it.
/// </summary>
public enum BoundingBoxType
{
}
