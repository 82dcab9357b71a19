/*
 * Kinds of user account, FormsUser, SsoUser and Service, each serialised under its member name
 * with localised text keyed the same way; None is the zero default and has no attributes.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Localisation;
using Codify.Common.Result;

namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    public enum UserType
    {
        None,

        [EnumMember(Value = nameof(FormsUser))]
        [LocalisedDescription(nameof(FormsUser), typeof(CoreDataTransferStrings))]
        FormsUser,
        
        [EnumMember(Value = nameof(SsoUser))]
        [LocalisedDescription(nameof(SsoUser), typeof(CoreDataTransferStrings))]
        SsoUser,
        
        [EnumMember(Value = nameof(Service))]
        [LocalisedDescription(nameof(Service), typeof(CoreDataTransferStrings))]
        Service
    }
}
