/*
 * Makes a visibility model, either empty or with its visibility and the identifier it stands for.
 */
namespace WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;

public partial class DatasetVisibilityModel<T>
{
    public DatasetVisibilityModel()
    {
    }

    public DatasetVisibilityModel(bool isVisible, T identifier)
    {
        IsVisible = isVisible;
        Identifier = identifier;
    }
}
