/*
 * Account states for a user. Active through Disabled each serialise as their own member name and
 * take display text from CoreDataTransferStrings keyed by that name; numeric values follow
 * declaration order, so inserting a member shifts every later one.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Localisation;
using Codify.Common.Result;

namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    public enum UserStatus
    {
        /// <summary>
        /// None, value zero, has no contract name or description and is what an unset status holds.
        /// </summary>
        None,

        [EnumMember(Value = nameof(Active))]
        [LocalisedDescription(nameof(Active), typeof(CoreDataTransferStrings))]
        Active,
        
        [EnumMember(Value = nameof(Invited))]
        [LocalisedDescription(nameof(Invited), typeof(CoreDataTransferStrings))]
        Invited,
        
        [EnumMember(Value = nameof(Requested))]
        [LocalisedDescription(nameof(Requested), typeof(CoreDataTransferStrings))]
        Requested,

        [EnumMember(Value = nameof(Rejected))]
        [LocalisedDescription(nameof(Rejected), typeof(CoreDataTransferStrings))]
        Rejected,
        
        [EnumMember(Value = nameof(Disabled))]
        [LocalisedDescription(nameof(Disabled), typeof(CoreDataTransferStrings))]
        Disabled
    }
}
