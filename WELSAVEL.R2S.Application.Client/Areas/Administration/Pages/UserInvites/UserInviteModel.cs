using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Application.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Constants;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Utilities;
using Microsoft.Extensions.Localization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserInvites;

/// <summary>
/// The data from a user invite.
/// </summary>
public partial class UserInviteModel
{
   private UserInviteGridRowDto item = null!;


   internal UserInviteGridRowDto Item
   {
      get => item;
      set
      {
         item = value;
      }
   }


   /// <summary>
   /// User id to use in the URL to edit this user invite.
   /// </summary>
   public UserId? UserId => Item.UserId;

   /// <summary>
   /// Resource ID - for file downloads.
   /// </summary>
   public Guid ResourceId => Item.ResourceId;

   /// <summary>
   /// Email address of the new user.
   /// </summary>
   [DataFilterMember( "Email" )]
   public string EmailAddress => Item.EmailAddress;

   /// <summary>
   /// Invite key - for creating new user invites.
   /// </summary>
   public string InviteKey => Item.InviteKey;

   /// <summary>
   /// Expiry date and time of the invite.
   /// </summary>
   [DataFilterMember( "InviteExpiryUtc" )]
   public DateTime? ExpiryUtc => Item.InviteExpiryUtc;

   /// <summary>
   /// Gets a list of project groups, sorted by alphabetical ascending.
   /// </summary>
   public List<DisplayNameAndId<ProjectGroupId>> ProjectGroups => Item.ProjectGroups.OrderBy( groupDisplayNameAndId => groupDisplayNameAndId.DisplayName ).ToList();

   /// <summary>
   /// Gets a list of Roles, sorted by alphabetical ascending.
   /// </summary>
   public List<DisplayNameAndId<RoleId>> Roles => Item.Roles.OrderBy( roleDisplayNameAndId => roleDisplayNameAndId.DisplayName ).ToList();

   /// <summary>
   /// Gets the UserInviteStatus.
   /// </summary>
   public UserInviteStatus UserInviteStatus => Item.UserInviteStatus;

   /// <summary>
   /// True if this invitation has expired, otherwise false.
   /// </summary>
   public bool HasExpired => UserInviteStatus == UserInviteStatus.Expired;

   /// <summary>
   /// Invite status text.
   /// </summary>
   public string InviteStatusText
   {
      // Evaluated on every read. Loc must be set first, as OnRead does for each row.
      get
      {
         // Texts are looked up by using the status name, rendered invariantly, as the localizer
         // key.
         switch( UserInviteStatus )
         {
            case UserInviteStatus.Invited:
               return Loc[UserInviteStatus.Invited.ToStringInvariant()];                  

            case UserInviteStatus.RemindedAdmin:
               return Loc[UserInviteStatus.RemindedAdmin.ToStringInvariant()];

            // RemindedUser and Expired both show the user text followed by the admin text. Trim
            // removes the spare space when either text is empty.
            case UserInviteStatus.RemindedUser:
            case UserInviteStatus.Expired:            
            {
               var adminText = Loc[UserInviteStatus.RemindedAdmin.ToStringInvariant()];
               var userText = Loc[UserInviteStatus.RemindedUser.ToStringInvariant()];
               var text =  $"{userText} {adminText}".Trim();

               if( UserInviteStatus == UserInviteStatus.Expired )
               {
                  // HasExpired is always true on this branch, so the suffix always shows its true
                  // display text.
                  text += $" ({HasExpired.ToDisplayString( true )})";
               }

               return text;
            }

            default:
               // Any status without a case here throws on read. A new status value therefore needs
               // its own case.
               throw new ArgumentOutOfRangeException();
         }
      }
   }

   /// <summary>
   /// Initials of the user invited.
   /// </summary>
   public string Initials => "ZZ";

}
