/*
 * Holds the fill, hover and selected colours as ints; the init setters allow them to be set only
 * during object creation.
 */
namespace WELSAVEL.R2S.Model.Tags;

public class TagDatasetColoursModel
{
    public int FillColour { get; init; }
    public int HoverColour { get; init; }
    public int SelectedColour { get; init; }
}
