/*
 * Serves as the layout wrapped around the tag dataset edit pages, nested inside IntegrateLayout.
 * When it initialises it reads the URL slug and the optional tag dataset id from the route, then
 * builds the breadcrumb trail. Its public properties expose this route state, together with a page
 * title and a notification reference, to the layout's markup.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using WELSAVEL.R2S.Core.Client.Authentication;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Pages;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Layouts;
using WELSAVEL.R2S.Model.Client.Localisation;
using WELSAVEL.R2S.Model.DataTransfer;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.TagDatasets.Pages.TagDatasetEdit;

[Layout(typeof(IntegrateLayout))]
[UsedImplicitly]
public partial class TagDatasetEditLayout : LayoutComponentBase
{
    private ProjectId projectId;
    private UrlSlug urlSlug;
    private TagDatasetId? tagDatasetId;
    private IList<BreadcrumbItem> breadcrumbItems;
    private Notification notificationReference;
    private IStringLocalizer<ModelClientStrings> loc;

    public ProjectId ProjectId
    {
        get => projectId;
        set => projectId = value;
    }

    public UrlSlug UrlSlug
    {
        get => urlSlug;
        set => urlSlug = value;
    }

    public TagDatasetId? TagDatasetId
    {
        get => tagDatasetId;
        set => tagDatasetId = value;
    }

    private IList<BreadcrumbItem> BreadcrumbItems
    {
        get => breadcrumbItems;
        set => breadcrumbItems = value;
    }

    /// <summary>
    /// For a project titled "Alpha", the title reads "Alpha :: Edit tag dataset" (the dataset word
    /// lowercased with the current culture). With no current project it starts with " :: ".
    /// </summary>
    public string Title
    {
        get => $"{CurrentProject?.Title} :: {Loc[nameof(ModelClientStrings.Edit)]} {Loc[nameof(ModelClientStrings.TagDataset)].Value.ToLower()}";
    }

    public Notification NotificationReference
    {
        get => notificationReference;
        set => notificationReference = value;
    }

    [Inject]
    [UsedImplicitly]
    private IStringLocalizer<ModelClientStrings> Loc
    {
        get => loc;
        set => loc = value;
    }

    /// <summary>
    /// The slug and dataset id are assigned first, so both are already set when BuildBreadcrumbs
    /// runs.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        UrlSlug = GetUrlSlugFromRoute();
        TagDatasetId = GetTagDatasetIdFromRoute();
        BuildBreadcrumbs();
    }
}
