/*
 * Holds an icon's name and file name. Both start as null, and null! only suppresses the nullable
 * warnings.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public class IconDto
{
    public string Name { get; set; } = null!;
    public string FileName { get; set; } = null!;
}
