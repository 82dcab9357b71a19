/*
 * Named rights that can be granted to a user. Each right after None serialises as its member name
 * and takes its display text from CoreDataTransferStrings under the same key. LoginReply receives
 * rights as strings in PermissionsValues and maps them back to this enum, dropping any string
 * whose lookup throws KeyNotFoundException, so a name the client does not know is silently skipped
 * rather than failing the whole login reply.
 */
using System.Runtime.Serialization;
using WELSAVEL.R2S.Core.DataTransfer.Localisation;
using Codify.Common.Result;

namespace WELSAVEL.R2S.Core.DataTransfer.Security
{
    public enum Permission
    {
        /// <summary>
        /// None is value zero and has no EnumMember or description; every other member carries
        /// both, keyed by its own name.
        /// </summary>
        None,

        /// <summary>
        /// The EnumMember value fixes the wire string to the member name, so renaming a member
        /// changes what is sent and what LoginReply can parse from replies that still use the old
        /// name.
        /// </summary>
        [EnumMember(Value = nameof(ManageTags))]
        [LocalisedDescription(nameof(ManageTags), typeof(CoreDataTransferStrings))]
        ManageTags,

        [EnumMember(Value = nameof(ManageProjects))]
        [LocalisedDescription(nameof(ManageProjects), typeof(CoreDataTransferStrings))]
        ManageProjects,
        
        [EnumMember(Value = nameof(ManageSpaces))]
        [LocalisedDescription(nameof(ManageSpaces), typeof(CoreDataTransferStrings))]
        ManageSpaces,
        
        [EnumMember(Value = nameof(ManageUsers))]
        [LocalisedDescription(nameof(ManageUsers), typeof(CoreDataTransferStrings))]
        ManageUsers,

        [EnumMember(Value = nameof(ManageAllUserInvites))]
        [LocalisedDescription(nameof(ManageAllUserInvites), typeof(CoreDataTransferStrings))]
        ManageAllUserInvites,
        
        [EnumMember(Value = nameof(ManageUserRoles))]
        [LocalisedDescription(nameof(ManageUserRoles), typeof(CoreDataTransferStrings))]
        ManageUserRoles,
        
        [EnumMember(Value = nameof(ManageAllProjectGroups))]
        [LocalisedDescription(nameof(ManageAllProjectGroups), typeof(CoreDataTransferStrings))]
        ManageAllProjectGroups,

        [EnumMember(Value = nameof(ManageDatasetIcons))]
        [LocalisedDescription(nameof(ManageDatasetIcons), typeof(CoreDataTransferStrings))]
        ManageDatasetIcons,

        [EnumMember(Value = nameof(ManageServerSecuritySettings))]
        [LocalisedDescription(nameof(ManageServerSecuritySettings), typeof(CoreDataTransferStrings))]
        ManageServerSecuritySettings,

        [EnumMember(Value = nameof(ManageAssets))]
        [LocalisedDescription(nameof(ManageAssets), typeof(CoreDataTransferStrings))]
        ManageAssets,

        [EnumMember(Value = nameof(ManageAssetClasses))]
        [LocalisedDescription(nameof(ManageAssetClasses), typeof(CoreDataTransferStrings))]
        ManageAssetClasses,

        [EnumMember(Value = nameof(ManageTagDatasets))]
        [LocalisedDescription(nameof(ManageTagDatasets), typeof(CoreDataTransferStrings))]
        ManageTagDatasets,

        [EnumMember(Value = nameof(ManageComponents))]
        [LocalisedDescription(nameof(ManageComponents), typeof(CoreDataTransferStrings))]
        ManageComponents,

        [EnumMember(Value = nameof(ViewAuditTrail))]
        [LocalisedDescription(nameof(ViewAuditTrail), typeof(CoreDataTransferStrings))]
        ViewAuditTrail,
        
        [EnumMember(Value = nameof(AccessDeveloperTools))]
        [LocalisedDescription(nameof(AccessDeveloperTools), typeof(CoreDataTransferStrings))]
        AccessDeveloperTools,
        
        [EnumMember(Value = nameof(UseBuildTools))]
        [LocalisedDescription(nameof(UseBuildTools), typeof(CoreDataTransferStrings))]
        UseBuildTools,

        [EnumMember(Value = nameof(ManageMetadataFilterPresets))]
        [LocalisedDescription(nameof(ManageMetadataFilterPresets), typeof(CoreDataTransferStrings))]
        ManageMetadataFilterPresets,

        [EnumMember(Value = nameof(ManageAnnotations))]
        [LocalisedDescription(nameof(ManageAnnotations), typeof(CoreDataTransferStrings))]
        ManageAnnotations,
        
        /// <summary>
        /// Members take implicit ordinals, so inserting a right before this one would shift the
        /// numeric value of each later member, which matters wherever a Permission is stored or
        /// sent as a number.
        /// </summary>
        [EnumMember(Value = nameof(CanGeneratePersonalApiKey))]
        [LocalisedDescription(nameof(CanGeneratePersonalApiKey), typeof(CoreDataTransferStrings))]
        CanGeneratePersonalApiKey
    }
}
