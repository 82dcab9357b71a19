namespace WELSAVEL.R2S.Model.Client.Components;

public partial class CoordinateInput : ComponentBase
{
}
