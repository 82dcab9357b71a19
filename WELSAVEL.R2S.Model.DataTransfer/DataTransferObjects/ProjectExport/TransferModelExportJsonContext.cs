using System.Text.Json.Serialization;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects.ProjectExport;

//To change default json generation behavior, see MSDN https://go.microsoft.com/fwlink/?linkid=843467

[JsonSourceGenerationOptions(WriteIndented = true)]
[JsonSerializable(typeof(TransferModel))]
public partial class SourceGenerationContext : JsonSerializerContext
{
}
