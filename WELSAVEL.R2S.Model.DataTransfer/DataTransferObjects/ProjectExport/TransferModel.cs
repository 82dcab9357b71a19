namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.ProjectExport;

/// <summary>
/// The document a project is exported to, written as JSON through <see cref="SourceGenerationContext"/>.
/// </summary>
public class TransferModel
{
}
