/*
 * Hands out one cached ServiceCaller per contract type, each talking over the shared HttpClient.
 * It turns busy-overlay requests from those callers into ShowBusyRequested and HideBusyRequested
 * events for listeners to handle.
 */
namespace WELSAVEL.R2S.Core.Client.Contexts;

public partial class ServiceContext
{
    private readonly HttpClient httpClient;
    private readonly IDictionary<Type, object> serviceCallers;

    private EventHandler showBusyRequested;
    private EventHandler hideBusyRequested;

    public event EventHandler ShowBusyRequested
    {
        add => showBusyRequested += value;
        remove => showBusyRequested -= value;
    }

    public event EventHandler HideBusyRequested
    {
        add => hideBusyRequested += value;
        remove => hideBusyRequested -= value;
    }

    public HttpClient HttpClient => httpClient;

    public ServiceCaller<T> GetService<T>()
    {
        if (!serviceCallers.TryGetValue(typeof(T), out object serviceCaller))
        {
            // The cached caller has the overlay switched off. Calling WithBusyOverlay on it gives
            // an uncached variant whose calls raise the busy events.
            serviceCaller = new ServiceCaller<T>(new CustomDataContractHttpServiceCaller<T>(GetUriForService(typeof(T)), httpClient), ShowBusy<T>, HideBusy<T>)
                .WithoutBusyOverlay();
            serviceCallers.Add(typeof(T), serviceCaller);
        }

        return (ServiceCaller<T>)serviceCaller;
    }

    private void ShowBusy<T>()
    {
        showBusyRequested?.Invoke(this, EventArgs.Empty);
    }

    private void HideBusy<T>()
    {
        hideBusyRequested?.Invoke(this, EventArgs.Empty);
    }
}
