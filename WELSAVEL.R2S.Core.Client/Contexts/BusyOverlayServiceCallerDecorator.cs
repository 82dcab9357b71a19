/*
 * Wraps another service caller so that every call made through it is bracketed by a show-busy and
 * a hide-busy action. Each of the four CallAsync overrides passes the base forwarding call to
 * WithLoadingOverlay as a deferred function. Calls with no result go through the non-generic
 * helper, which adapts them to the generic one. The generic helper runs showBusy, awaits the call,
 * then runs hideBusy.
 */
using System.Linq.Expressions;
using Codify.Common.Utility;
using Codify.Common.WebServices;

namespace WELSAVEL.R2S.Core.Client.Contexts;

public class BusyOverlayServiceCallerDecorator<T> : ServiceCallerDecoratorBase<T>
{
    private readonly Action showBusy;
    private readonly Action hideBusy;

    public BusyOverlayServiceCallerDecorator (IServiceCaller<T> innerServiceCaller, Action showBusy, Action hideBusy) : base(innerServiceCaller)
    {
        Param.RequireNotNull(showBusy, nameof(showBusy));
        Param.RequireNotNull(hideBusy, nameof(hideBusy));

        this.showBusy = showBusy;
        this.hideBusy = hideBusy;
    }

    public override Task CallAsync(Expression<Action<T>> expression, CancellationToken cancellationToken = default)
    {
        return WithLoadingOverlay(() => base.CallAsync(expression, cancellationToken));
    }

    public override Task CallAsync(Expression<Func<T, Task>> expression, CancellationToken cancellationToken = default)
    {
        return WithLoadingOverlay(() => base.CallAsync(expression, cancellationToken));
    }

    public override Task<TRet> CallAsync<TRet>(Expression<Func<T, Task<TRet>>> expression, CancellationToken cancellationToken = default)
    {
        return WithLoadingOverlay(() => base.CallAsync(expression, cancellationToken));
    }

    public override Task<TRet> CallAsync<TRet>(Expression<Func<T, TRet>> expression, CancellationToken cancellationToken = default)
    {
        return WithLoadingOverlay(() => base.CallAsync(expression, cancellationToken));
    }

    /// <summary>
    /// Adapts a call with no result to the generic helper by returning null, so both kinds of call
    /// share one show and hide sequence.
    /// </summary>
    private async Task WithLoadingOverlay(Func<Task> func)
    {
        Param.RequireNotNull(func, nameof(func));

        await WithLoadingOverlay<object>(async () =>
        {
            await func();
            return null;
        });
    }

    private async Task<TRet> WithLoadingOverlay<TRet>(Func<Task<TRet>> func)
    {
        // The method is async, so showBusy runs synchronously as soon as CallAsync is invoked. It
        // sits outside the try, so if showBusy throws, the returned task faults and hideBusy is
        // not called.
        showBusy();

        try
        {
            return await func();
        }
        finally
        {
            // In finally, so the overlay is hidden whether the call completes, throws or is
            // cancelled.
            hideBusy();
        }
    }
}
