using Microsoft.AspNetCore.Components;
using WELSAVEL.R2S.Application.Client.Areas.Administration;
using WELSAVEL.R2S.Core.Client.Menus;
using WELSAVEL.R2S.Core.Client.Shared;

namespace WELSAVEL.R2S.Application.Client.Layouts;

public partial class AdministrationLayout
{
    /// <summary>
    /// Gets the items of the top menu: the main menu, with the administration item.
    /// </summary>
    private RenderFragment AdminNavMenuItems => builder =>
    {
        builder.OpenComponent<NavMenuItems>(0);
        // The built menu collection is handed to the NavMenuItems component as its Menus
        // parameter.
        builder.AddComponentParameter(1, nameof(NavMenuItems.Menus), new NavMenuBuilder(Security, null).WithMainMenu(true).Build());
        builder.CloseComponent();
    };

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // BuildRenderTree enumerates AdminMenu, so it must be built here, before the first render,
        // or that loop gets a null collection.
        AdminMenu = new AdminMenuBuilder(Security).WithUserMenu().WithProjectMenu().WithServerMenu().Build();
    }
}
