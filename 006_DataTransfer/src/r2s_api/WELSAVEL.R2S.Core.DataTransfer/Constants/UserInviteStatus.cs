using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Localisation;
using Codify.Common.Result;

namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    public enum UserInviteStatus
    {
        None,
        
        [EnumMember(Value = nameof(Expired))]
        [LocalisedDescription(nameof(Expired), typeof(CoreDataTransferStrings))]
        Expired,
        
        [EnumMember(Value = nameof(Pending))]
        [LocalisedDescription(nameof(Pending), typeof(CoreDataTransferStrings))]
        Pending
    }
}
