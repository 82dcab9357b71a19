// Stand-in for Codify.Common.WebServices.IServiceCaller<T> (Codify, the maker's library): calls one method of the
// service contract T, given as an expression such as s => s.Method(args).
using System.Linq.Expressions;

namespace Codify.Common.WebServices;

public interface IServiceCaller<T>
{
    Task CallAsync(Expression<Action<T>> expression, CancellationToken cancellationToken = default);

    Task CallAsync(Expression<Func<T, Task>> expression, CancellationToken cancellationToken = default);

    Task<TRet> CallAsync<TRet>(Expression<Func<T, Task<TRet>>> expression, CancellationToken cancellationToken = default);

    Task<TRet> CallAsync<TRet>(Expression<Func<T, TRet>> expression, CancellationToken cancellationToken = default);
}
