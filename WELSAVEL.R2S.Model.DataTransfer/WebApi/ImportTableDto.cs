namespace WELSAVEL.R2S.Model.DataTransfer.WebApi;

/// <summary>
/// TableJson holds the JSON as raw bytes, not as a string.
/// </summary>
public class ImportTableDto
{
    /// <summary>
    /// Database table name
    /// </summary>
    public string TableName { get; set; }

    /// <summary>
    /// Table content in JSON format
    /// </summary>
    public byte[] TableJson { get; set; }

    /// <summary>
    /// Use ResourceId from the source file?
    /// </summary>
    public bool PreserveResourceIds { get; set; }
}
