using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using Codify.Common.Utility;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects
{
    /// <summary>
    /// The reply to a login. With EmitDefaultValue false, false flags, null text and null ids are
    /// left out of the serialized form, and a reader takes a missing member as its default.
    /// </summary>
    [DataContract]
    public class LoginReply
    {
        /// <summary>
        /// Gets or sets the user id of the logged in user.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public UserId UserId { get; set; }
        /// <summary>
        /// Gets or sets the username of the logged in user.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string UserName { get; set; }
        /// <summary>
        /// Gets or sets the full name of the logged in user.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string FullName { get; set; }
        /// <summary>
        /// Gets or sets the company name of the logged in user.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Company { get; set; }
        /// <summary>
        /// Gets or sets the job title of the logged in user.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string JobTitle { get; set; }
        /// <summary>
        /// Gets or sets the email address of the logged in user.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets whether the logged in user is the default administrator account for the system.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsDefaultAdministrator { get; set; }
        /// <summary>
        /// Gets or sets whether the logged in user has completed their registration.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsRegistrationComplete { get; set; }
        /// <summary>
        /// Gets or sets whether the logged in user is an administrator of the customer.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsCustomerAdministrator { get; set; }
        /// <summary>
        /// Gets or sets whether the user is a "view only" user and can only make read only actions.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsViewOnly { get; set; }
        /// <summary>
        /// Gets or sets whether the user is a model pack approver and may approve and reject approval requests.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsApprover { get; set; }
        /// <summary>
        /// Gets or sets whether the user must reset their password when logging in.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool MustResetPasswordOnLogin { get; set; }
        /// <summary>
        /// Gets or sets whether system actions taken by the logged in user should be audited.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool ShouldAuditSystemActions { get; set; }
        /// <summary>
        /// Gets or sets the e-mail address that the user should send support queries to.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string SupportEmailAddress { get; set; }
        /// <summary>
        /// Gets or sets the account expiry date if one has been set.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DateTime? ExpiryDate { get; set; }
        /// <summary>
        /// Gets or sets whether the logged in user has accepted the latest version of the EULA.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool IsAcceptedEulaHashCurrent { get; set; }
        /// <summary>
        /// Gets or sets whether to automatically save document changes.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool UseAutoSave { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string JobFieldName { get; set; }

        /// <summary>
        /// Permission names are sent as text; Permissions parses them on first read.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string[] PermissionsValues { get; set; }

        [IgnoreDataMember]
        private ISet<Permission> permissionsSet;

        /// <summary>
        /// Gets a set of permissions available to the logged in user.
        /// </summary>
        [IgnoreDataMember]
        [JsonIgnore]
        public ISet<Permission> Permissions {
            get {
                // Built once and cached, so later changes to PermissionsValues are not seen. While
                // PermissionsValues is null, this returns null and tries again on the next read.
                if (permissionsSet == null) {
                    if (PermissionsValues == null) return null;
                    permissionsSet =  new HashSet<Permission>();
                    // Names that do not match a Permission are skipped, and duplicates collapse
                    // into one entry, so ["A", "A", "Unknown"] gives a set of one.
                    foreach (var p in PermissionsValues) {
                        try {
                            permissionsSet.Add(p.EnumFromString<Permission>());
                        } catch (KeyNotFoundException) {
                            // Value not found OK
                        }
                    }
                }

                return permissionsSet;
            }
        }

        [IgnoreDataMember]
        private ISet<ProjectGroupId> ownedProjectGroups;
        [IgnoreDataMember]
        public ISet<ProjectGroupId> OwnedProjectGroups
        {
            // Built on first read from the serialized ints; null when none were received.
            get => ownedProjectGroups ??= ownedProjctAccessesValues?.Select(i => new ProjectGroupId(i)).ToHashSet();
            set
            {
                // The value must not be null, because Select would throw. Setting it also rewrites
                // the serialized ints so that both stay in step.
                ownedProjectGroups = value;
                ownedProjctAccessesValues = value.Select(i => i.Value).ToArray();
            }
        }
        /// <summary>
        /// Private, but still a data member, so the ids travel as plain ints.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        private int[] ownedProjctAccessesValues;

        /// <summary>
        /// False both when there is no set and when the set is empty.
        /// </summary>
        public bool OwnsAnyProjectGroups => OwnedProjectGroups is not null && OwnedProjectGroups.Count > 0;
    }
}
