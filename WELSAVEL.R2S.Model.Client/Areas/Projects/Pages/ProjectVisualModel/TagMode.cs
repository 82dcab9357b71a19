/*
 * A two-valued Off/On setting. Off is 0, so it is the default value.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public enum TagMode
{
    Off,
    On,
}
