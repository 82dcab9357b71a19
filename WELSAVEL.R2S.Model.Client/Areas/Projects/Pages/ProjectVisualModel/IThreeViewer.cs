namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

/// <summary>
/// A viewer of the visual model page that draws the field-of-view cone of the asset shown.
/// </summary>
public interface IThreeViewer
{
}
