// Stand-in for Codify.Common.WebServices.FaultException (Codify, the maker's library): a fault a service returned,
// raised on the client with the fault's message; a service implementation throws it to return a fault.
namespace Codify.Common.WebServices;

public class FaultException : Exception
{
    public FaultException(string message, object detail = null)
        : base(message)
    {
        Detail = detail;
    }

    public object Detail { get; }
}
