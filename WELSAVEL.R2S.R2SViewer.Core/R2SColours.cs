/*
 * Named colour constants packed as 0xRRGGBB integers, so 0xFF0000 is full red; several base
 * colours have a matching hover shade.
 */
namespace WELSAVEL.R2S.R2SViewer.Core;

public static class R2SColours
{
    public const int R2SNewBlue60 = 0x1463FF;
    public const int R2SNewBlue60Hover = 0x004FEB;
    public const int Gray10 = 0xF2F2F3;
    public const int Gray70 = 0x4E5056;
    public const int Gray90 = 0x242628;
    public const int Purple50 = 0xA11FFF;
    public const int Purple50Hover = 0x9500FF;
    public const int Purple70 = 0x6D00BB;
    public const int Teal80 = 0x0AA69F;
    public const int Teal80Hover = 0x09908A;
    public const int Teal90 = 0x007D78;

    /// <summary>
    /// Aliases R2SNewBlue60, so editing that constant also changes the measurement blue.
    /// </summary>
    public const int MeasurementBlue = R2SNewBlue60;
    public const int MeasurementGreen = 0x00CC44;
    public const int MeasurementRed = 0xFF0000;


}
