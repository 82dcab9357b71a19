/*
 * Ways a user can log in; Forms and Sso serialise as their own names and take display text from
 * CoreDataTransferStrings under the same key, while None has neither attribute.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Localisation;
using Codify.Common.Result;

namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    public enum LoginMethod
    {
        None,

        [EnumMember(Value = nameof(Forms))]
        [LocalisedDescription(nameof(Forms), typeof(CoreDataTransferStrings))]
        Forms,
        
        [EnumMember(Value = nameof(Sso))]
        [LocalisedDescription(nameof(Sso), typeof(CoreDataTransferStrings))]
        Sso
    }
}
