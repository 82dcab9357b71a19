/*
 * Public entry point for calling a service contract. Each CallAsync overload is forwarded to a
 * caller built once in the constructor. That caller is the inner caller alone, or the inner caller
 * wrapped in BusyOverlayServiceCallerDecorator when ShowBusyOverlay is set. WithBusyOverlay and
 * WithoutBusyOverlay return new instances that share the same inner caller and actions, and they
 * leave the current instance unchanged.
 */
using System.Linq.Expressions;
using Codify.Common.WebServices;

namespace WELSAVEL.R2S.Core.Client.Contexts;

public class ServiceCaller<T> : IServiceCaller<T>
{
    private readonly Action showBusy;
    private readonly Action hideBusy;
    private readonly IServiceCaller<T> decoratedCaller;

    /// <summary>
    /// The overlay is on only when both actions are given; if either is null, calls run without an
    /// overlay.
    /// </summary>
    public ServiceCaller(IServiceCaller<T> innerServiceCaller, Action showBusy, Action hideBusy)
        : this(innerServiceCaller, showBusy, hideBusy, showBusy != null && hideBusy != null)
    {
    }

    protected ServiceCaller(IServiceCaller<T> innerServiceCaller, Action showBusy, Action hideBusy, bool shouldShowBusyOverlay)
    {
        this.showBusy = showBusy;
        this.hideBusy = hideBusy;

        ShowBusyOverlay = shouldShowBusyOverlay;
        InnerServiceCaller = innerServiceCaller;

        // Must run after ShowBusyOverlay is set, because DecorateServiceCaller reads it. The
        // method is virtual, so a derived override is called before the derived constructor body
        // has run.
        decoratedCaller = DecorateServiceCaller(innerServiceCaller);
    }

    public bool RefreshLookups { get; private set; }
    public bool ShowBusyOverlay { get; private set; }

    protected IServiceCaller<T> InnerServiceCaller { get; }

    public Task CallAsync(Expression<Action<T>> expression, CancellationToken cancellationToken = default)
    {
        return decoratedCaller.CallAsync(expression, cancellationToken);
    }

    public Task CallAsync(Expression<Func<T, Task>> expression, CancellationToken cancellationToken = default)
    {
        return decoratedCaller.CallAsync(expression, cancellationToken);
    }

    public Task<TRet> CallAsync<TRet>(Expression<Func<T, Task<TRet>>> expression, CancellationToken cancellationToken = default)
    {
        return decoratedCaller.CallAsync(expression, cancellationToken);
    }

    public Task<TRet> CallAsync<TRet>(Expression<Func<T, TRet>> expression, CancellationToken cancellationToken = default)
    {
        return decoratedCaller.CallAsync(expression, cancellationToken);
    }

    protected virtual IServiceCaller<T> DecorateServiceCaller(IServiceCaller<T> innerServiceCaller)
    {
        IServiceCaller<T> decoratedCaller = innerServiceCaller;

        if (ShowBusyOverlay)
            decoratedCaller = new BusyOverlayServiceCallerDecorator<T>(decoratedCaller, showBusy, hideBusy);

        return decoratedCaller;
    }

    /// <summary>
    /// Forces the overlay on even when the actions are null. In that case the decorator's
    /// constructor checks them with Param.RequireNotNull.
    /// </summary>
    public ServiceCaller<T> WithBusyOverlay()
    {
        return new ServiceCaller<T>(InnerServiceCaller, showBusy, hideBusy, true);
    }

    public ServiceCaller<T> WithoutBusyOverlay()
    {
        return new ServiceCaller<T>(InnerServiceCaller, showBusy, hideBusy, false);
    }
}
