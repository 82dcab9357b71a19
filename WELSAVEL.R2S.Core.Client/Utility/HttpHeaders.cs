namespace WELSAVEL.R2S.Core.Client.Utility;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http.Headers;

public static class HttpHeaderExtensions
{
    /// <summary>
    ///     Returns the parsed value of the first HTTP header value with the specified header name, provided that parsing is
    ///     successful.
    /// </summary>
    /// <typeparam name="TRet">The type to which the header value will be parsed.</typeparam>
    /// <param name="headers">The collection of HTTP headers to search for the specified header.</param>
    /// <param name="name">The name of the header whose value should be retrieved and parsed.</param>
    /// <param name="parse">A function that parses the header value string into the specified type.</param>
    /// <param name="value">
    ///     When this method returns, contains the parsed value if the header exists and parsing is
    ///     successful; otherwise, the default value of type TRet.
    /// </param>
    /// <returns>true if the header exists and its first value can be parsed successfully; otherwise, false.</returns>
    public static bool TryGetFirstValue<TRet>(
        this HttpHeaders headers,
        string name,
        Func<string, TRet> parse,
        // ReSharper disable once RedundantOutArgumentName
        [NotNullWhen(true)] out TRet value)
    {
        // be sure we have the header
        if (!headers.TryGetValues(name, out var values))
        {
            // On false, value is default, so it is null for reference types. NotNullWhen holds
            // only on true.
            value = default!;
            return false;
        }

        // get the first value
        if (!values.Any())
        {
            value = default!;
            return false;
        }

        // parse the value
        try
        {
            // Only the first value is parsed and later ones are ignored. Any exception from parse
            // is swallowed and reported as false.
            value = parse(values.First());
        }
        catch (Exception)
        {
            value = default!;
            return false;
        }

        return true;
    }

    /// <summary>
    /// This nested delegate hides System.Func inside the class, so parse takes this type. Lambdas
    /// and method groups convert to it, but an existing System.Func variable does not.
    /// </summary>
    public delegate TResult Func<in T, out TResult>(T obj);
}
