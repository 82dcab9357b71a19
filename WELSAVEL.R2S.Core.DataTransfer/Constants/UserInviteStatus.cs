/*
 * Lifecycle states of a user invite. Every state after None serialises under its own member name
 * and resolves localised text from CoreDataTransferStrings by that key, so adding a state also
 * needs a matching resource string there.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Localisation;
using Codify.Common.Result;

namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    public enum UserInviteStatus
    {
        /// <summary>
        /// None is value zero and carries no attributes, so it is what an unset invite status field
        /// holds.
        /// </summary>
        None,
        
        [EnumMember(Value = nameof(Expired))]
        [LocalisedDescription(nameof(Expired), typeof(CoreDataTransferStrings))]
        Expired,
        
        [EnumMember(Value = nameof(Pending))]
        [LocalisedDescription(nameof(Pending), typeof(CoreDataTransferStrings))]
        Pending,

        [EnumMember(Value = nameof(Invited))]
        [LocalisedDescription(nameof(Invited), typeof(CoreDataTransferStrings))]
        Invited,

        [EnumMember(Value = nameof(RemindedAdmin))]
        [LocalisedDescription(nameof(RemindedAdmin), typeof(CoreDataTransferStrings))]
        RemindedAdmin,

        [EnumMember(Value = nameof(RemindedUser))]
        [LocalisedDescription(nameof(RemindedUser), typeof(CoreDataTransferStrings))]
        RemindedUser
    }
}
