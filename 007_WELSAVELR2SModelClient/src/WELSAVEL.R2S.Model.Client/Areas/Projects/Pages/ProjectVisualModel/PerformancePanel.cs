namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public class PerformancePanel : ComponentBase
{
    public class PerformanceResults
    {
    }
}
