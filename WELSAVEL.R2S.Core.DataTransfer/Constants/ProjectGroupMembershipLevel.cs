/*
 * Levels of membership in a project group. Member and Owner serialise as their member names and
 * look up localised text by that same name; None is the unset zero value, with no contract name or
 * description.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Localisation;
using Codify.Common.Result;

namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    /// <summary>
    /// The project group membership levels.
    /// </summary>
    public enum ProjectGroupMembershipLevel
    {
        None,

        [EnumMember(Value = nameof(Member))]
        [LocalisedDescription(nameof(Member), typeof(CoreDataTransferStrings))]
        Member,
        
        [EnumMember(Value = nameof(Owner))]
        [LocalisedDescription(nameof(Owner), typeof(CoreDataTransferStrings))]
        Owner
    }
}
