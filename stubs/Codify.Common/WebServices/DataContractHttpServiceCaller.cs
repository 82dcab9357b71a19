// Stand-in for Codify.Common.WebServices.DataContractHttpServiceCaller<T> (Codify, the maker's library): calls the
// service contract T over HTTP with the protocol of DataContractServiceProtocol: one POST to {serviceBaseUri}{MethodName}.
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Reflection;

namespace Codify.Common.WebServices;

public class DataContractHttpServiceCaller<T> : IServiceCaller<T>
{
    private readonly Uri serviceBaseUri;
    private readonly HttpClient httpClient;

    public DataContractHttpServiceCaller(Uri serviceBaseUri, HttpClient httpClient)
    {
        this.serviceBaseUri = serviceBaseUri;
        this.httpClient = httpClient;
    }

    public Task CallAsync(Expression<Action<T>> expression, CancellationToken cancellationToken = default)
    {
        return InvokeAsync(expression.Body, cancellationToken);
    }

    public Task CallAsync(Expression<Func<T, Task>> expression, CancellationToken cancellationToken = default)
    {
        return InvokeAsync(expression.Body, cancellationToken);
    }

    public async Task<TRet> CallAsync<TRet>(Expression<Func<T, Task<TRet>>> expression, CancellationToken cancellationToken = default)
    {
        return (TRet)await InvokeAsync(expression.Body, cancellationToken);
    }

    public async Task<TRet> CallAsync<TRet>(Expression<Func<T, TRet>> expression, CancellationToken cancellationToken = default)
    {
        return (TRet)await InvokeAsync(expression.Body, cancellationToken);
    }

    protected virtual IEnumerable<Type> GetKnownFaultTypes(MethodInfo methodInfo)
    {
        return Type.EmptyTypes;
    }

    private async Task<object> InvokeAsync(Expression body, CancellationToken cancellationToken)
    {
        if (body is not MethodCallExpression { Object: ParameterExpression } call)
            throw new ArgumentException($"The expression must call a method of {typeof(T).Name}.", "expression");

        MethodInfo method = call.Method;
        object[] arguments = call.Arguments.Select(Evaluate).ToArray();

        using var content = new ByteArrayContent(DataContractServiceProtocol.WriteArguments(method, arguments));
        content.Headers.ContentType = new MediaTypeHeaderValue(DataContractServiceProtocol.ContentType);

        using HttpResponseMessage response = await httpClient.PostAsync(new Uri(serviceBaseUri, method.Name), content, cancellationToken);

        if (response.Headers.Contains(DataContractServiceProtocol.FaultHeader))
        {
            byte[] fault = await response.Content.ReadAsByteArrayAsync(cancellationToken);
            throw DataContractServiceProtocol.ReadFault(fault, GetKnownFaultTypes(method));
        }

        response.EnsureSuccessStatusCode();

        byte[] result = await response.Content.ReadAsByteArrayAsync(cancellationToken);
        return DataContractServiceProtocol.ReadResult(method, result);
    }

    private static object Evaluate(Expression expression)
    {
        return expression switch
        {
            ConstantExpression constant => constant.Value,
            MemberExpression { Member: FieldInfo field } member => field.GetValue(member.Expression == null ? null : Evaluate(member.Expression)),
            MemberExpression { Member: PropertyInfo property } member => property.GetValue(member.Expression == null ? null : Evaluate(member.Expression)),
            _ => Expression.Lambda<Func<object>>(Expression.Convert(expression, typeof(object))).Compile(preferInterpretation: true)(),
        };
    }
}
