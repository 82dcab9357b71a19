/*
 * Carries the asset a navigation targets, its query string and any hotspot that was clicked. As a
 * CancelEventArgs, it lets a handler set Cancel.
 */
using WELSAVEL.R2S.Model.Assets;
using System.ComponentModel;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;

public partial class AssetNavigationEventArgs:CancelEventArgs
{
    private readonly Asset asset;
    private readonly string query;
    private readonly Hotspot? clickedHotspot;

    public Asset Asset => asset;

    public string Query => query;

    public Hotspot? ClickedHotspot => clickedHotspot;
}
