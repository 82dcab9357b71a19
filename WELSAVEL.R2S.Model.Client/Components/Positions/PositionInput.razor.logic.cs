namespace WELSAVEL.R2S.Model.Client.Components.Positions;

public partial class PositionInput : ComponentBase
{
}
