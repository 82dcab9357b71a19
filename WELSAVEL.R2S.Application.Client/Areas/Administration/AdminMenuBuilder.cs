/*
 * Partial administration menu builder deriving from MenuBuilder, exposing three static read-only
 * strings plus a SecurityContext held both in a private field and in a read-only property.
 */
using WELSAVEL.R2S.Application.Client.Localisation;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Menus;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Application.Client.Areas.Administration;

public partial class AdminMenuBuilder : MenuBuilder
{
    public static readonly string UserMenu;
    public static readonly string ProjectMenu;
    public static readonly string ServerMenu;
    private readonly SecurityContext securityContext;

    public SecurityContext Security { get; }
}
