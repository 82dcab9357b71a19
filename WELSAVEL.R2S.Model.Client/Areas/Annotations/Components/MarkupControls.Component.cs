namespace WELSAVEL.R2S.Model.Client.Areas.Annotations.Components;

public partial class MarkupControls : ComponentBase
{
}
