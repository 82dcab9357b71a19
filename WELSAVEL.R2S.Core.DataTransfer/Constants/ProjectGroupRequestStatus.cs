/*
 * States of a request to join a project group. Each named state serialises as its member name and
 * takes its localised description from CoreDataTransferStrings by that same name, so renaming a
 * member changes both its wire string and its resource key; None, the zero default, has neither.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Localisation;
using Codify.Common.Result;

namespace WELSAVEL.R2S.Core.DataTransfer.Constants
{
    /// <summary>
    /// The project group membership request status.
    /// </summary>
    public enum ProjectGroupRequestStatus
    {
        None,

        [EnumMember(Value = nameof(Pending))]
        [LocalisedDescription(nameof(Pending), typeof(CoreDataTransferStrings))]
        Pending,
        
        [EnumMember(Value = nameof(Approved))]
        [LocalisedDescription(nameof(Approved), typeof(CoreDataTransferStrings))]
        Approved,
        
        [EnumMember(Value = nameof(Rejected))]
        [LocalisedDescription(nameof(Rejected), typeof(CoreDataTransferStrings))]
        Rejected
    }
}
