/*
 * A developer page that requires authentication, backed by a view model holding timing state and
 * text logs for factorial, LINQ, DataContractSerializer and System.Text.Json runs.
 */
using System.Numerics;
using System.Runtime.Serialization;
using System.Text.Json;

using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Pages;

using WELSAVEL.R2S.Application.Client.Localisation;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

/// <summary>
/// Developer Page
/// </summary>
[Route("developer")]
[RequireAuthentication]
public partial class DeveloperPage : ComponentBase
{
    [Inject]
    public DeveloperPageViewModel ViewModel { get; set; }

    [Inject]
    private IStringLocalizer<ApplicationClientStrings> Loc { get; set; }
}

public partial class DeveloperPageViewModel : PageViewModelBase
{
    private const int ArraySize = 120000;

    public TimeSpan FactorialDuration { get; set; }

    /// <summary>
    /// Static, so this value is shared by every view model instance.
    /// </summary>
    private static BigInteger currentN;

    private static readonly int[] MultiplyDeBruijnBitPosition;

    private int[] numbers;

    public string LinqDurationLog { get; set; } = string.Empty;
    /// <summary>
    /// Each log string is paired with its own running TimeSpan total.
    /// </summary>
    private TimeSpan totalDurationOfLinqTests;

    /// <summary>
    /// Only members marked DataMember are serialized by DataContractSerializer, so Value is the
    /// sole serialized field of this nested type.
    /// </summary>
    [DataContract]
    private class SimpleSerializableObject
    {
        [DataMember]
        public string Value { get; set; } = string.Empty;
    }

    private SimpleSerializableObject simpleSerializableObject = new ();
    public string DataContractSerializerDurationLog { get; set; } = string.Empty;
    private TimeSpan totalDurationOfDcsTests;

    public string JsonSerializationDurationLog { get; set; } = string.Empty;
    private TimeSpan totalDurationOfJsonTests;
}
