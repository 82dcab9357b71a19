/*
 * Gives X, Y and Z red, green and blue inline styles when colouring is on, and formats the
 * position as text to copy.
 */
namespace WELSAVEL.R2S.Model.Client.Components;

public partial class PositionDisplay : ComponentBase
{
    public partial string? ShowXCoordinateColour => ShouldShowColour ? "color: red;" : null;

    public partial string? ShowYCoordinateColour => ShouldShowColour ? "color: green;" : null;

    public partial string? ShowZCoordinateColour => ShouldShowColour ? "color: blue;" : null;

    /// <summary>
    /// A position (1, 2, 3) gives "[ 1, 2, 3 ]"; no position gives an empty string.
    /// </summary>
    public partial string CopyText => Position is { } position
        ? $"[ {position.X}, {position.Y}, {position.Z} ]"
        : string.Empty;
}
