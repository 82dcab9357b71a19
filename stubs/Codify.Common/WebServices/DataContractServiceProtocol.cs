// Stand-in for the wire protocol of Codify's data-contract web services (Codify, the maker's library), spoken by
// DataContractHttpServiceCaller<T> and by the R2S server stand-in:
// - each call is one POST to {service base URI}{MethodName};
// - the request body is <MethodName> holding one element per parameter, named after the parameter and written by
//   DataContractSerializer for the parameter's declared type;
// - the response to a call that succeeds is the result written by DataContractSerializer for the declared return
//   type (X for Task<X>) as <MethodNameResult>, or nothing for void and Task;
// - a fault is an error status with the FaultHeader header, and a <Fault> holding the message and the fault detail,
//   whose type must be one of the caller's known fault types.
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Codify.Common.WebServices;

public static class DataContractServiceProtocol
{
    public const string ContentType = "application/xml";
    public const string FaultHeader = "X-Service-Fault";

    public static Type GetResultType(MethodInfo method)
    {
        Type type = method.ReturnType;
        if (type == typeof(void) || type == typeof(Task))
            return null;
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
            return type.GetGenericArguments()[0];
        return type;
    }

    public static byte[] WriteArguments(MethodInfo method, object[] arguments)
    {
        ParameterInfo[] parameters = method.GetParameters();
        return Write(writer =>
        {
            writer.WriteStartElement(method.Name, string.Empty);
            for (int i = 0; i < parameters.Length; i++)
                new DataContractSerializer(parameters[i].ParameterType, parameters[i].Name, string.Empty).WriteObject(writer, arguments[i]);
            writer.WriteEndElement();
        });
    }

    public static object[] ReadArguments(MethodInfo method, byte[] body)
    {
        ParameterInfo[] parameters = method.GetParameters();
        var arguments = new object[parameters.Length];

        using XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(body, XmlDictionaryReaderQuotas.Max);
        reader.MoveToContent();
        bool isEmpty = reader.IsEmptyElement;
        reader.ReadStartElement(method.Name, string.Empty);
        for (int i = 0; i < parameters.Length; i++)
        {
            reader.MoveToContent();
            arguments[i] = new DataContractSerializer(parameters[i].ParameterType, parameters[i].Name, string.Empty).ReadObject(reader, verifyObjectName: true);
        }
        if (!isEmpty)
            reader.ReadEndElement();

        return arguments;
    }

    public static byte[] WriteResult(MethodInfo method, object result)
    {
        Type resultType = GetResultType(method);
        if (resultType == null)
            return [];
        return Write(writer => new DataContractSerializer(resultType, method.Name + "Result", string.Empty).WriteObject(writer, result));
    }

    public static object ReadResult(MethodInfo method, byte[] body)
    {
        Type resultType = GetResultType(method);
        if (resultType == null)
            return null;
        using XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(body, XmlDictionaryReaderQuotas.Max);
        return new DataContractSerializer(resultType, method.Name + "Result", string.Empty).ReadObject(reader);
    }

    public static byte[] WriteFault(FaultException fault)
    {
        Type[] knownTypes = fault.Detail == null ? Type.EmptyTypes : [fault.Detail.GetType()];
        var envelope = new FaultEnvelope { Message = fault.Message, Detail = fault.Detail };
        return Write(writer => new DataContractSerializer(typeof(FaultEnvelope), knownTypes).WriteObject(writer, envelope));
    }

    public static FaultException ReadFault(byte[] body, IEnumerable<Type> knownFaultTypes)
    {
        try
        {
            using XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(body, XmlDictionaryReaderQuotas.Max);
            var envelope = (FaultEnvelope)new DataContractSerializer(typeof(FaultEnvelope), knownFaultTypes).ReadObject(reader);
            return new FaultException(envelope.Message, envelope.Detail);
        }
        catch (SerializationException)
        {
            // The detail is of a fault type the caller does not know: keep the message.
            return new FaultException(XElement.Parse(Encoding.UTF8.GetString(body)).Element(nameof(FaultEnvelope.Message))?.Value);
        }
    }

    private static byte[] Write(Action<XmlDictionaryWriter> write)
    {
        using var stream = new MemoryStream();
        using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateTextWriter(stream, Encoding.UTF8, ownsStream: false))
            write(writer);
        return stream.ToArray();
    }

    [DataContract(Name = "Fault", Namespace = "")]
    internal sealed class FaultEnvelope
    {
        [DataMember(Order = 0)]
        public string Message { get; set; }

        [DataMember(Order = 1)]
        public object Detail { get; set; }
    }
}
