/*
 * Exposes whether a position is set as two complementary flags.
 */
namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PositionEditor : ComponentBase
{
    public partial bool IsPositionValid => Position is not null;

    public partial bool IsPositionInvalid => Position is null;
}
