namespace WELSAVEL.R2S.Model.Source;

public static class ProjectSourceExtensions
{
    /// <summary>
    /// Gives the source to use for the given project. The sources of an <see cref="IProjectContext"/> already
    /// serve the one project that the context represents, so the source itself is that source.
    /// </summary>
    public static TSource BindToProject<TSource>(this TSource source, Project project)
        where TSource : class
    {
        // Returns the argument unchanged and ignores project, so this never moves a source to
        // another project.
        return source;
    }
}
