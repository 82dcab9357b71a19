/*
 * Holds the current project; only this assembly can set it.
 */
namespace WELSAVEL.R2S.Model.Client.Contexts;

public partial class ProjectState
{
    private Project? currentProject;

    public virtual Project? CurrentProject
    {
        get => GetCurrentProject();
        internal set => currentProject = value;
    }

    /// <summary>
    /// Reads the backing field rather than the getter, so it reports only what was assigned.
    /// </summary>
    public virtual bool IsProjectLoaded => currentProject != null;
}
