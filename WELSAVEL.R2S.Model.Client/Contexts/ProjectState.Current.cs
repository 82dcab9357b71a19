/*
 * Gives the stored current project; it is virtual so a subclass can override it.
 */
namespace WELSAVEL.R2S.Model.Client.Contexts;

public partial class ProjectState
{
    public virtual Project? GetCurrentProject() => currentProject;
}
