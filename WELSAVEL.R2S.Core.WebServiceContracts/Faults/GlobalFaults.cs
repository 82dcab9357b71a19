namespace WELSAVEL.R2S.Core.WebServiceContracts.Faults;

/// <summary>
/// The faults any service method may return.
/// </summary>
public static class GlobalFaults
{
    public static IEnumerable<Type> Types { get; } =
    [
        typeof(AuthenticationFault),
        typeof(LicenceFault),
    ];
}
