using System.Text.Json.Serialization;
using WELSAVEL.R2S.Core.Client.Pages;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;
public partial class DeveloperPageViewModel : PageViewModelBase
{

  /// <summary>
  /// Boilerplate code to enable fast serialization.
  /// </summary>
  [JsonSerializable(typeof(SimpleSerializableObject))]
  private partial class JsonBenchmarkingContext : JsonSerializerContext;
}
