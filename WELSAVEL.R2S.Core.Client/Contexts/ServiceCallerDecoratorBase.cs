/*
 * Base for service-caller decorators. Each CallAsync overload is virtual and by default passes the
 * expression and cancellation token unchanged to the wrapped caller. A subclass overrides only the
 * overloads it changes and calls base to go on down the chain.
 */
using System.Linq.Expressions;
using Codify.Common.WebServices;

namespace WELSAVEL.R2S.Core.Client.Contexts;

public abstract class ServiceCallerDecoratorBase<T> : IServiceCaller<T>
{
    protected ServiceCallerDecoratorBase(IServiceCaller<T> innerServiceCaller)
    {
        InnerServiceCaller = innerServiceCaller;
    }

    /// <summary>
    /// Public, so code that holds a decorator can reach the caller it wraps.
    /// </summary>
    public IServiceCaller<T> InnerServiceCaller { get; }

    public virtual Task<TRet> CallAsync<TRet>(Expression<Func<T, TRet>> expression, CancellationToken cancellationToken = default)
    {
        return InnerServiceCaller.CallAsync(expression, cancellationToken);
    }

    public virtual Task CallAsync(Expression<Action<T>> expression, CancellationToken cancellationToken = default)
    {
        return InnerServiceCaller.CallAsync(expression, cancellationToken);
    }

    public virtual Task<TRet> CallAsync<TRet>(Expression<Func<T, Task<TRet>>> expression, CancellationToken cancellationToken = default)
    {
        return InnerServiceCaller.CallAsync(expression, cancellationToken);
    }

    public virtual Task CallAsync(Expression<Func<T, Task>> expression, CancellationToken cancellationToken = default)
    {
        return InnerServiceCaller.CallAsync(expression, cancellationToken);
    }
}
