/*
 * Holds the id string of the view notification.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public static class NotificationIds
{
    public const string View = "view";
}
