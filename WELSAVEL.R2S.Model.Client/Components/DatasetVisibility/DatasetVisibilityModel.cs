/*
 * Pairs an identifier of any type with a visibility flag.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class DatasetVisibilityModel<T>
{
    public T Identifier { get; set; }
    public bool IsVisible { get; set; }
}
