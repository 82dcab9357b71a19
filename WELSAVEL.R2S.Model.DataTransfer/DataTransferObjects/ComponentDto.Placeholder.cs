namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

public partial class ComponentDto
{
    /// <summary>
    /// The Id of the report component this component was imported as a placeholder for; null when it was uploaded.
    /// </summary>
    public int? PlaceholderReportComponentId { get; set; }
}
