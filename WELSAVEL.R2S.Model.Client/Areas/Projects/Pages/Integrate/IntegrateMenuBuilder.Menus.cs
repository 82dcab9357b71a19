/*
 * Builds the integrate area's menus through chained calls, each of which adds a menu under a fixed
 * key and returns the builder. Menus and their items decide visibility through permission-check
 * lambdas. These run when the lambda is invoked, not when the menu is built.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Menus;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Security;
using WELSAVEL.R2S.Model.Client.Localisation;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.Integrate;

public partial class IntegrateMenuBuilder
{
    public static readonly string DatasetsMenu = "DatasetsMenu";
    public static readonly string ThreeDModelMenu = "ThreeDModelMenu";

    public IntegrateMenuBuilder(SecurityContext securityContext, FeaturesSettings featuresSettings)
    {
        _securityContext = securityContext;
        FeaturesSettings = featuresSettings;
    }

    public IntegrateMenuBuilder WithDatasetsMenu(UrlSlug urlSlug)
    {
        // The datasets menu shows if either permission is held, and each item then checks its own
        // permission, so a user sees only the pages they may manage.
        AddMenu(DatasetsMenu, new Menu
        {
            TitleResourceKey = nameof(ModelClientStrings.Datasets),
            Visibility = () => Security.HasPermission(Permission.ManageTagDatasets) || Security.HasPermission(Permission.ManageMetadataFilterPresets),
            Items = new List<MenuItem>
            {
                new() { Title = ModelClientStrings.TagDatasets, Route = ModelRoutes.GetTagDatasetsRoute(urlSlug), Visibility = () => Security.HasPermission(Permission.ManageTagDatasets) },
                new() { Title = ModelClientStrings.FilterPresets, Route = $"model/projects/{urlSlug}/integrate/datasets/metadata-presets", Visibility = () => Security.HasPermission(Permission.ManageMetadataFilterPresets) }
            }
        });

        // Returning the builder lets the menu calls chain.
        return this;
    }

    public IntegrateMenuBuilder With3DModelMenu(UrlSlug urlSlug)
    {
        // The 3D model item has no visibility check of its own; the menu's ManageComponents check
        // hides it.
        AddMenu(ThreeDModelMenu, new Menu
        {
            TitleResourceKey = nameof(ModelClientStrings.ThreeDModels),
            Visibility = () => Security.HasPermission(Permission.ManageComponents),
            Items = new List<MenuItem>
            {
                new() { Title = ModelClientStrings.Component3DModels, Route = $"model/projects/{urlSlug}/integrate/components" }
            }
        });

        return this;
    }
}
