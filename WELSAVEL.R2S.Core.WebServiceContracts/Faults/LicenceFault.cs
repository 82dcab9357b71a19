using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Constants;

namespace WELSAVEL.R2S.Core.WebServiceContracts.Faults;

/// <summary>
/// The server has no valid licence.
/// </summary>
[DataContract]
public class LicenceFault
{
    [DataMember]
    public LicenceStatus LicenceStatus { get; set; }
}
