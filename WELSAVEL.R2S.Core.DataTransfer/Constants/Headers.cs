/*
 * Names of the custom HTTP headers that carry licence status, client version, minimum client
 * version and client version status; sender and reader must use these exact strings.
 */
namespace WELSAVEL.R2S.Core.DataTransfer.Constants;

public static class Headers
{
    public const string LicenceStatusHeader = "X-R2S-Licence-Status";
    public const string ClientVersionHeader = "X-R2S-Client-Version";
    public const string MinimumClientVersionHeader = "X-R2S-Minimum-Client-Version";
    public const string ClientVersionStatusHeader = "X-R2S-Client-Version-Status";
}
