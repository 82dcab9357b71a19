using Microsoft.Extensions.Localization;
using WELSAVEL.R2S.Application.Client.Localisation;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration.Pages.UserInvites;

public partial class UserInviteModel
{
   /// <summary>
   /// The texts of the invite's status.
   /// </summary>
   internal IStringLocalizer<ApplicationClientStrings> Loc { get; set; } = null!;
}
