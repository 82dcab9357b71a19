/*
 * Extends the data-contract HTTP caller so that each service method also knows the
 * application-wide fault types in GlobalFaults.Types, merged with Union so that a duplicate
 * appears once.
 */
using System.Reflection;

using Codify.Common.WebServices;

using WELSAVEL.R2S.Core.WebServiceContracts.Faults;

namespace WELSAVEL.R2S.Core.Client.Contexts;

public class CustomDataContractHttpServiceCaller<T> : DataContractHttpServiceCaller<T>
{
    public CustomDataContractHttpServiceCaller(Uri serviceBaseUri, HttpClient httpClient)
        : base(serviceBaseUri, httpClient)
    {
    }
    protected override IEnumerable<Type> GetKnownFaultTypes(MethodInfo methodInfo)
    {
        return base.GetKnownFaultTypes(methodInfo).Union(GlobalFaults.Types);
    }
}
