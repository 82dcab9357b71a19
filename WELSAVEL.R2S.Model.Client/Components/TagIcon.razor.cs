/*
 * Blazor code-behind for a tag icon component: each time its parameters are set, it runs the base
 * handler, awaits LoadCache and then calls GetIcon, in that order. Parents supply the cache,
 * dataset id, colours and badge text as parameters, and localised strings come from the injected
 * localiser.
 */
namespace WELSAVEL.R2S.Model.Client.Components;

using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Client.Localisation;

public partial class TagIcon : ComponentBase
{
    #region Parameters

    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// The parent passes this cache in as a parameter; it is not injected.
    /// </summary>
    [Parameter]
    public ProjectTagDatasetIconCache ProjectTagDatasetIconCache { get; set; }

    [Parameter]
    public TagDatasetId? TagDatasetId { get; set; }

    [Parameter]
    public string ResourceName { get; set; }

    [Parameter]
    public int? FillColour { get; set; }

    [Parameter]
    public int? BadgeColour { get; set; }

    [Parameter]
    public string BadgeText { get; set; }

    [Parameter]
    public Guid ProjectId { get; set; }

    #endregion

    #region Properties

    public bool HasBadge { get; }

    /// <summary>
    /// This is private state rather than a parameter, so a parent component cannot set it.
    /// </summary>
    string Icon { get; set; }

    int FillColourInternal { get; set; }

    public string BadgeColourValue { get; }

    #endregion

    #region Injected Properties

    /// <summary>
    /// The current Localisation Service, injected by blazor.
    /// </summary>
    [Inject] IStringLocalizer<ModelClientStrings> Loc { get; set; }

    #endregion

    #region Task methods

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // LoadCache is awaited, so GetIcon only runs after it has finished.
        await this.LoadCache();
        this.GetIcon();
    }

    #endregion
}
