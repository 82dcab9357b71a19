using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Menus;
using WELSAVEL.R2S.Core.Client.Utils;
using WELSAVEL.R2S.Core.DataTransfer.Common;
using WELSAVEL.R2S.Core.DataTransfer.Objects;
using WELSAVEL.R2S.Core.Security;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration;

public class AdminMenuBuilder : MenuBuilder
{
    public static readonly string UserMenu;
    public static readonly string ProjectMenu;
    public static readonly string ServerMenu;
    private readonly SecurityContext securityContext;

    public SecurityContext Security { get; }
}
