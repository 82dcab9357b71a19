/*
 * Component upload limits: a byte size cap and a list of extensions, which defaults to an empty
 * array.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

public class ComponentFileSettingsDto
{
    public int MaximumFileSizeInBytes { get; set; }
    public string[] SupportedFileExtensions { get; set; } = [];
}
