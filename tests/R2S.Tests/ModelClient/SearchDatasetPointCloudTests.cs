/*
 * Checks tag search, metadata filters and presets, dataset visibility, position search, and
 * point-cloud settings, clipping and export, in a fresh project that displays feet. Set-up adds
 * the dataset "Valves" with a string schema Kind, an integer schema Pressure and three tags on the
 * X axis: V-1 (Gate, 3, x 0), V-2 (Ball, 12, x 4) and V-3 (Gate, 25, x 40). Each filter and radius
 * therefore picks a known subset. Some tests add records straight to the server's ModelStore under
 * its lock, and others build viewer modules by hand and set them into the viewer by reflection.
 */
namespace R2S.Tests.ModelClient;

using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Filtering;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.DatasetVisibility;
using WELSAVEL.R2S.Model.Client.Components.MetadataFilters;
using WELSAVEL.R2S.Model.Client.Components.Positions;
using WELSAVEL.R2S.Model.Client.Components.QuickSearch;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.Tags.MetadataFilters;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// The viewer's search, dataset and point-cloud tools, rendered with the program's own start-up against the stand-in server in process,
/// logged in as the administrator.
/// </summary>
public class SearchDatasetPointCloudTests : ModelClientContext
{
    /// <summary>
    /// Set in SetUpAsync. The schema ids are the ones the server assigned to Kind and Pressure.
    /// </summary>
    private TagDataset dataset = null!;
    private TagDatasetMetadataSchemaId kind, pressure;

    /// <summary>
    /// The project displays feet, and the position-input test types feet and inches into its
    /// inputs.
    /// </summary>
    protected override DisplayMeasurementUnit Units => DisplayMeasurementUnit.Feet;

    protected override async Task SetUpAsync()
    {
        await base.SetUpAsync();
        dataset = await CreateDatasetAsync("Valves");
        // The schemas are created through the web service, then read back so that each id can be
        // picked by name.
        var schemas = Caller<ITagDatasetMetadataSchemaService>();
        foreach (var (name, type) in new[] { ("Kind", MetadataType.String), ("Pressure", MetadataType.Integer) })
            await schemas.CallAsync(s => s.CreateTagDatasetMetadataSchema(new TagDatasetMetadataSchemaDto { TagDatasetId = dataset.TagDatasetId!.Value, Name = name, MetadataType = type.ToString() }));
        var created_ = await project.TagDatasetMetadataSchemas.GetTagMetadataSchema(dataset.TagDatasetId!.Value);
        kind = created_.Single(s => s.Name == "Kind").TagDatasetMetadataSchemaId!.Value;
        pressure = created_.Single(s => s.Name == "Pressure").TagDatasetMetadataSchemaId!.Value;

        // Each tuple holds a name, a Kind, a Pressure and an X position; Y and Z are 0.
        foreach (var (name, type, bar, x) in new[] { ("V-1", "Gate", 3, 0.0), ("V-2", "Ball", 12, 4.0), ("V-3", "Gate", 25, 40.0) })
        {
            var tag = await project.Tags.CreateNew();
            tag.Name = name;
            tag.TagDatasetId = dataset.TagDatasetId;
            tag.Position = new Vector3D(x, 0, 0);
            // Reassigned to the created tag, because the metadata calls below need its TagId.
            tag = await project.Tags.CreateTag(tag);
            await project.Tags.SetStringMetadata(tag.TagId!.Value, kind, null, type);
            await project.Tags.SetIntegerMetadata(tag.TagId!.Value, pressure, null, bar);
        }
    }

    /// <summary>
    /// Builds a filter over one schema with an operator and a value. String filters take a list of
    /// strings, and integer filters take a number.
    /// </summary>
    private TagMetadataFilterDescriptor Descriptor(TagDatasetMetadataSchemaId schema, MetadataType type, DataFilterOperator op, object value) =>
        new(type, op, value, [schema]);

    /// <summary>
    /// Searches only the test dataset, for up to 50 tags, and returns the names sorted so that
    /// comparisons do not depend on the server's order.
    /// </summary>
    private async Task<IEnumerable<string>> FindAsync(params TagMetadataFilterDescriptor[] descriptors) =>
        (await project.Tags.FindAll(new TagFilterParameters { TagDatasetIds = [dataset.TagDatasetId!.Value], TagMetadataFilterDescriptors = descriptors, Count = 50 }, default))
            .Select(tag => tag.Name).OrderBy(name => name);

    private MetadataFilter Filter(string name, MetadataType type, TagDatasetMetadataSchemaId schema) =>
        new() { MetadataDetail = new TagDatasetMetadataFilterDetail { Name = name, MetadataType = type, TagDatasetMetadataSchemaIds = [schema] } };

    [Fact]
    public async Task Metadata_filter_operators_select_the_tags_by_their_typed_values()
    {
        // Kind = Gate gives V-1 and V-3, Kind ≠ Gate gives V-2, and Pressure > 5 keeps 12 and 25
        // (V-2 and V-3).
        Assert.Equal(["V-1", "V-3"], await FindAsync(Descriptor(kind, MetadataType.String, DataFilterOperator.IsEqualTo, new List<string> { "Gate" })));
        Assert.Equal(["V-2"], await FindAsync(Descriptor(kind, MetadataType.String, DataFilterOperator.IsNotEqualTo, new List<string> { "Gate" })));
        Assert.Equal(["V-2", "V-3"], await FindAsync(Descriptor(pressure, MetadataType.Integer, DataFilterOperator.IsGreaterThan, 5)));
        // Every descriptor must hold. 5 ≤ Pressure ≤ 20 keeps only 12 (V-2), and Gate together
        // with Pressure > 5 keeps only V-3.
        Assert.Equal(["V-2"], await FindAsync(
            Descriptor(pressure, MetadataType.Integer, DataFilterOperator.IsGreaterThanOrEqualTo, 5),
            Descriptor(pressure, MetadataType.Integer, DataFilterOperator.IsLessThanOrEqualTo, 20)));
        Assert.Equal(["V-3"], await FindAsync(
            Descriptor(kind, MetadataType.String, DataFilterOperator.IsEqualTo, new List<string> { "Gate" }),
            Descriptor(pressure, MetadataType.Integer, DataFilterOperator.IsGreaterThan, 5)));
    }

    [Fact]
    public void The_quick_search_lists_the_tags_matching_the_term_and_exports_them_to_excel()
    {
        var search = Render<QuickSearch>(p => p.AddCascadingValue(project).Add(x => x.ProjectActiveTab, new ProjectActiveTab()));

        // "V-" matches all three tag names.
        search.Find("#QuickSearchTerm").Input("V-");

        search.WaitForAssertion(() => Assert.Equal(3, search.FindAll(".tag-card").Count), TimeSpan.FromSeconds(10));
        search.Find("#ExportToExcelButton").Click();
        // The export hands the file to JavaScript, and the call's first argument is the file name.
        search.WaitForAssertion(() => Assert.EndsWith(".xlsx", (string)JSInterop.Invocations["downloadFileFromStream"].Single().Arguments[0]!));
    }

    [Fact]
    public async Task A_value_typed_into_a_filter_control_of_the_filters_drawer_becomes_the_filter_and_searches_again()
    {
        // The drawer shares this state through the container, so the counter sees every
        // FiltersChanged the drawer raises.
        var state = Services.GetRequiredService<QuickSearchState>();
        var filter = Filter("Pressure", MetadataType.Integer, pressure);
        state.MetadataFilters = [filter];
        var searches = 0;
        state.FiltersChanged += (_, _) => searches++;
        Services.GetRequiredService<IDatasetState>().Activate(MetadataType.UserDefined);

        var drawer = Render<MetadataFilters>(p => p.AddCascadingValue(project).Add(x => x.ProjectActiveTab, new ProjectActiveTab()));
        // Changing the operator and then the value each raises FiltersChanged once, which gives
        // two searches. The typed "5" is stored as the integer 5.
        await drawer.InvokeAsync(() => drawer.Find(".metadata-filter-control select").Change(nameof(DataFilterOperator.IsGreaterThan)));
        await drawer.InvokeAsync(() => drawer.Find(".metadata-filter-control input").Change("5"));

        Assert.Equal(DataFilterOperator.IsGreaterThan, filter.Operator);
        Assert.Equal(5, filter.Value);
        Assert.True(filter.IsDirty);
        Assert.Equal(2, searches);
    }

    [Fact]
    public async Task A_filter_preset_created_from_the_filters_is_saved_and_loaded_back()
    {
        var filter = Filter("Pressure", MetadataType.Integer, pressure);
        filter.Operator = DataFilterOperator.IsGreaterThan;
        filter.Value = 5;
        var dialog = Render<CreateMetadataFilterPresetDialog>(p => p.AddCascadingValue(project)
            .Add(x => x.Filters, [filter]).Add(x => x.TagDatasetIds, [dataset.TagDatasetId!.Value]).Add(x => x.WithPosition, true));

        Task<MetadataFilterPreset> shown = null!;
        // ShowAsync completes only when the dialog closes, so it is started on the dispatcher and
        // awaited after the clicks.
        await dialog.InvokeAsync(() => { shown = dialog.Instance.ShowAsync(); });
        dialog.Render();
        dialog.Find("#create-metadata-filter-preset-name").Input("High pressure");
        dialog.Find(".modal-footer .btn-primary").Click();
        // Waits up to ten seconds for the preset that the dialog saved.
        var preset = await shown.WaitAsync(TimeSpan.FromSeconds(10));

        var loaded = await project.MetadataFilterPresets.GetMetadataFilterPreset(preset.MetadataFilterPresetId!.Value);
        Assert.Equal("High pressure", loaded.Name);
        Assert.Equal(true, loaded.WithPosition);
        Assert.Equal([dataset.TagDatasetId!.Value], loaded.TagDatasetIds);
        var saved = Assert.Single(loaded.MetadataFilters);
        // Convert.ToInt32 lets the value be compared whatever numeric type it comes back as.
        Assert.Equal((DataFilterOperator.IsGreaterThan, 5), (saved.Operator, Convert.ToInt32(saved.Value)));
        // No modal remains, so the dialog has closed.
        Assert.Empty(dialog.FindAll(".modal"));
    }

    [Fact]
    public async Task The_save_preset_dialog_hands_the_name_and_description_to_its_owner_and_closes()
    {
        var saved = 0;
        // OnSave only counts calls; the name and description are read from the dialog's own
        // properties.
        var dialog = Render<SaveMetadataFilterPresetDialog>(p => p.Add(x => x.OnSave, () => saved++));
        await dialog.InvokeAsync(dialog.Instance.Show);

        dialog.Find("#metadata-filter-preset-name").Change("Gate valves");
        dialog.Find("#metadata-filter-preset-description").Change("All gates");
        dialog.Find(".modal-footer .btn-primary").Click();

        Assert.Equal((1, "Gate valves", "All gates"), (saved, dialog.Instance.Name, dialog.Instance.Description));
        Assert.Empty(dialog.FindAll(".modal"));
    }

    [Fact]
    public async Task The_excel_export_holds_the_filtered_tags()
    {
        // Count int.MaxValue exports every match, and Pressure > 5 keeps V-2 (12) and V-3 (25).
        var bytes = await project.Tags.ExportToExcelReport(new TagFilterParameters
        {
            TagDatasetIds = [dataset.TagDatasetId!.Value], Count = int.MaxValue,
            TagMetadataFilterDescriptors = [Descriptor(pressure, MetadataType.Integer, DataFilterOperator.IsGreaterThan, 5)],
        });

        using var workbook = new XLWorkbook(new MemoryStream(bytes));
        // Joins the text of every used cell on the first sheet, so each tag name can be searched
        // for.
        var text = string.Join("|", workbook.Worksheets.First().CellsUsed().Select(cell => cell.GetString()));
        Assert.Contains("V-2", text);
        Assert.Contains("V-3", text);
        Assert.DoesNotContain("V-1", text);
    }

    [Fact]
    public async Task The_position_search_finds_the_tags_within_the_radius_of_the_point_nearest_first()
    {
        // From (3,0,0), V-2 at x 4 lies 1 away and V-1 at x 0 lies 3 away, both inside radius 5.
        // V-3 at x 40 lies 37 away.
        var found = (await project.Tags.GetTagsForPosition(new Vector3D(3, 0, 0), 5)).ToList();

        Assert.Equal(["V-2", "V-1"], found.Select(tag => tag.Name));
    }

    [Fact]
    public void A_position_handed_to_the_position_search_before_it_opens_lists_the_tags_around_it_nearest_first()
    {
        // These are set before the component renders, so it lists the tags within radius 5 of
        // (3,0,0) when it opens.
        var state = Services.GetRequiredService<WELSAVEL.R2S.Model.Client.Components.PositionSearch.PositionSearchState>();
        (state.CurrentPosition, state.LastSearchProjectId, project.VisualSettings.TagSearchRadius) = (new Vector3D(3, 0, 0), project.ProjectId, 5);

        var search = Render<WELSAVEL.R2S.Model.Client.Components.PositionSearch.PositionSearch>(p => p.AddCascadingValue(project)
            .Add(x => x.Viewer, new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer()).Add(x => x.VisualSettings, project.VisualSettings));

        search.WaitForAssertion(() => Assert.Equal(["V-2", "V-1"], search.FindAll(".tag-card .fw-bold").Select(e => e.TextContent.Trim())));
    }

    [Fact]
    public async Task A_position_typed_into_the_position_search_lists_the_tags_around_it_and_the_range_slider_narrows_them()
    {
        project.VisualSettings.TagSearchRadius = 5;
        Services.GetRequiredService<IDatasetState>().IsQuickSearchResultsVisibleInModel = false; // the search results switched off in the model
        var search = Render<WELSAVEL.R2S.Model.Client.Components.PositionSearch.PositionSearch>(p => p.AddCascadingValue(project)
            .Add(x => x.Viewer, new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer()).Add(x => x.VisualSettings, project.VisualSettings));

        // Setting all three coordinates to 0 gives the origin, and V-1 at x 0 and V-2 at x 4 fall
        // within radius 5.
        foreach (var input in new[] { "#PositionInputX", "#PositionInputY", "#PositionInputZ" })
            search.Find(input).Change("0");

        search.WaitForAssertion(() => Assert.Equal(["V-1", "V-2"], search.FindAll(".tag-card .fw-bold").Select(e => e.TextContent.Trim())));

        // The slider's callback is invoked directly with 2, which leaves only V-1 in range.
        await search.InvokeAsync(() => search.FindComponent<WELSAVEL.R2S.Model.Client.Components.DistanceSlider>().Instance.ValueChanged.InvokeAsync(2));
        search.WaitForAssertion(() => Assert.Equal(["V-1"], search.FindAll(".tag-card .fw-bold").Select(e => e.TextContent.Trim())));
    }

    [Fact]
    public async Task Hiding_a_tag_dataset_or_a_layer_in_the_dataset_tree_takes_it_out_of_the_dataset_state()
    {
        var state = Services.GetRequiredService<IDatasetState>();
        var control = Render<DatasetVisibilityControl>(p => p.AddCascadingValue(project).Add(x => x.DatasetState, state));
        control.WaitForAssertion(() => Assert.Contains("Valves", control.Markup));

        // The dataset's box is found by the suffix of its integer id. The first layer tree item is
        // the point-cloud layer, as the assertion below shows.
        await control.InvokeAsync(() => control.Find($"#DatasetVisibilityTagDatasets input[id$='-{dataset.TagDatasetIntId}']").Change(false));
        await control.InvokeAsync(() => control.Find("input[id$='-LayerTreeItem-0']").Change(false));

        Assert.Contains(dataset.TagDatasetId!.Value, state.DisabledTagDatasets);
        Assert.False(state.GetLayerVisibility(Layer.PointClouds));
        // With one dataset hidden, the "all" box is no longer ticked.
        Assert.False(control.Find("#all-TagDatasets").HasAttribute("checked"));
    }

    [Fact]
    public void A_point_cloud_quality_level_switches_every_setting_and_a_single_change_makes_it_custom()
    {
        var settings = Services.GetRequiredService<GlobalVisualSettings>();
        var panel = Render<PointCloudViewerSettingsPanel>(p => p.Add(x => x.CurrentProject, project));

        // High sets the render distance to 3640 and the point size to 2 together.
        panel.Find("#PointCloudQuality").Change("High");
        Assert.Equal((3640.0, 2.0), (settings.PointCloudRenderDistance, settings.PointCloudViewerSettings.PointCloudSize));

        // Changing one setting on its own turns the level to Custom.
        panel.Find("#PointCloudSize").Change("3.5");
        Assert.Equal(3.5, settings.PointCloudViewerSettings.PointCloudSize);
        Assert.Equal(SettingsQuality.Custom, panel.Instance.SettingsLevel);
    }

    [Fact]
    public async Task Point_cloud_settings_changed_in_the_panel_reach_the_point_clouds_shown_in_the_viewer_at_once()
    {
        var store = server.Services.GetRequiredService<R2S.Server.Store.ModelStore>();
        // The server reads this store while handling requests, so it is changed under its lock.
        // The point cloud gets a ±5 bounding box.
        lock (store)
            store.PointClouds.Add(new R2S.Server.Store.PointCloudRecord { PointCloud = new WELSAVEL.R2S.Model.DataTransfer.WebApi.PointCloudModel
            {
                PointCloudId = new PointCloudId(store.NewId()), ProjectId = project.ProjectId, Name = "Deck scan", Path = "deck/metadata.json",
                BoundingBox = new WELSAVEL.R2S.Model.DataTransfer.WebApi.BoundingBoxModel { MinWorldX = -5, MinWorldY = -5, MinWorldZ = -5, MaxWorldX = 5, MaxWorldY = 5, MaxWorldZ = 5 },
            } });
        Services.GetRequiredService<GlobalVisualSettings>().SpaceTimePointFilterSettings = new(); // as the project layout does
        // The viewer asks JavaScript for the window size, and this setup answers every such call
        // with 800×600 at pixel ratio 1.
        JSInterop.Setup<ThreeCS.WindowInfo>("getWindowInfo", _ => true).SetResult(new ThreeCS.WindowInfo { Width = 800, Height = 600, DevicePixelRatio = 1 });
        var viewer = Render<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer>(p => p.Add(x => x.Project, project).Add(x => x.Id, "viewer"));
        // Waits for at least three renders, so the viewer has started before the view mode is
        // switched.
        viewer.WaitForState(() => viewer.RenderCount >= 3);
        // The switcher receives the project's bounding box before it switches to the point-cloud
        // view.
        var switcher = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation.ViewModeSwitcher(viewer.Instance, Services.GetRequiredService<NavigationManager>())
            { ProjectBoundingBox = await project.GetBoundingBox() };
        await viewer.InvokeAsync(switcher.SwitchToPointCloud);

        var panel = Render<PointCloudViewerSettingsPanel>(p => p.Add(x => x.CurrentProject, project));
        panel.Find("#PointCloudSize").Change("2.5");

        // Some JavaScript call must carry "pointSize" and 2.5 after its first argument, whatever
        // that argument is.
        Assert.Contains(JSInterop.Invocations, call => call.Arguments.SequenceEqual([call.Arguments[0], "pointSize", 2.5]));
    }

    [Fact]
    public void The_point_limit_is_shown_in_millions_and_given_to_the_point_clouds_in_points()
    {
        var settings = Services.GetRequiredService<GlobalVisualSettings>();
        var panel = Render<PointCloudViewerSettingsPanel>(p => p.Add(x => x.CurrentProject, project));
        // The limit is shown in millions, so the default reads 5.
        Assert.Equal("5", panel.Find("#PointCloudLimit").GetAttribute("value"));

        panel.Find("#PointCloudLimit").Change("2.5");
        // 2.5 typed gives 2.5 million points.
        Assert.Equal(2_500_000, settings.PointCloudViewerSettings.PointCloudLimit);

        panel.Find("#PointCloudQuality").Change("High");
        // A quality level sets the limit too, back to 5 million.
        Assert.Equal("5", panel.Find("#PointCloudLimit").GetAttribute("value"));
    }

    [Fact]
    public void Feet_and_inches_typed_into_a_position_input_give_the_position_in_metres()
    {
        Vector3D? position = null;
        var input = Render<PositionInput>(p => p.AddCascadingValue(project).Add(x => x.OnChange, (Vector3D? value) => position = value));

        // 10 ft 6 in = 126 in × 0.0254 = 3.2004 m.
        input.Find("#PositionInputX").Change("10");
        input.Find("#PositionInputX-inches").Change("6");
        input.Find("#PositionInputY").Change("0");
        // Z has no value yet, and no position is reported until all three axes are given.
        Assert.Null(position);
        // 12 in alone = 0.3048 m.
        input.Find("#PositionInputZ-inches").Change("12");

        Assert.Equal(3.2004, position!.Value.X, 6);
        Assert.Equal(0, position.Value.Y, 6);
        Assert.Equal(0.3048, position.Value.Z, 6);
    }

    [Fact]
    public void The_copy_button_of_a_position_writes_it_to_the_clipboard()
    {
        var display = Render<PositionDisplay>(p => p.Add(x => x.Position, new Vector3D(1.5, 2, -3)).Add(x => x.ShowCopyButton, true)
            .Add(x => x.DisplayMeasurementUnit, DisplayMeasurementUnit.Meters).Add(x => x.LogProperty, "test"));

        // The display shows three decimals and the unit, but the copy holds the raw values.
        Assert.Contains("1.500 m", display.Markup);
        display.Find(".copy-button").Click();

        var call = JSInterop.Invocations["navigator.clipboard.writeText"].Single();
        Assert.Equal("[ 1.5, 2, -3 ]", call.Arguments.Single());
    }

    [Fact]
    public async Task A_surveyed_asset_lists_the_point_clouds_aligned_with_it_for_the_point_cloud_view_mode()
    {
        var store = server.Services.GetRequiredService<R2S.Server.Store.ModelStore>();
        AssetId assetId;
        // Under the store's lock, adds a spherical asset with a survey and a point cloud whose
        // AlignedAssetIds hold that asset.
        lock (store)
        {
            assetId = new AssetId(store.NewId());
            store.Assets.Add(new R2S.Server.Store.AssetRecord { Asset = new AssetDto { AssetId = assetId, ProjectId = project.ProjectId, Name = "Deck 360",
                AssetType = AssetType.Spherical, SurveyId = new SurveyId(store.NewId()), Position = new Vector3Dto { X = 1, Y = 1, Z = 1 }, RowVersion = store.NewRowVersion() } });
            store.PointClouds.Add(new R2S.Server.Store.PointCloudRecord
            {
                PointCloud = new WELSAVEL.R2S.Model.DataTransfer.WebApi.PointCloudModel { PointCloudId = new PointCloudId(store.NewId()), ProjectId = project.ProjectId, Name = "Deck scan", Path = "deck/metadata.json" },
                AlignedAssetIds = [assetId],
            });
        }

        var aligned = await (await project.Assets.GetById(assetId)).GetAlignedPointClouds();

        Assert.Equal("Deck scan", aligned.Single().Name);
    }

    [Fact]
    public void The_export_panel_gives_the_point_clouds_a_clipping_box_sized_by_its_inputs_and_exports_only_a_picked_box()
    {
        var viewer = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer();
        // A point-cloud module built with null for what these checks do not reach, then set into
        // the unrendered viewer by reflection.
        var pointClouds = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudViewer(viewer, null!, new Uri("http://localhost/"), null!, new PointCloudViewerSettings());
        typeof(WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer).GetProperty("PointCloudViewer")!.SetValue(viewer, pointClouds);

        var panel = Render<PointCloudExportDialogPanel>(p => p.Add(x => x.Viewer, viewer));
        // Retried until the panel has rendered the input.
        panel.WaitForAssertion(() => panel.Find("#PointCloudExportDepth").Change("3.5"));
        panel.Find("#PointCloudExportHeight").Change("-1");

        var engine = pointClouds.PointCloudClippingEngine;
        // The width was never typed and stays 0. After the -1 typed for the height, the height is
        // also 0, and only the depth of 3.5 is applied.
        Assert.Equal((0.0, 3.5, 0.0), (engine.Width, engine.Depth, engine.Height));
        // With no box picked, the export button stays disabled.
        Assert.True(panel.Find("#PointCloudExportButton").HasAttribute("disabled"));
    }

    [Fact]
    public async Task Dragging_a_handle_of_the_clipping_box_moves_only_its_face_within_the_size_limits()
    {
        var viewer = new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer();
        typeof(WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer).GetProperty("PointCloudViewer")!.SetValue(viewer,
            new WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointCloudViewer(viewer, null!, new Uri("http://localhost/"), null!, new PointCloudViewerSettings()));
        Render<PointCloudExportDialogPanel>(p => p.Add(x => x.Viewer, viewer));
        var engine = viewer.PointCloudViewer.PointCloudClippingEngine;
        (engine.Center, engine.Width, engine.Depth, engine.Height) = (new Vector3D(5, 5, 1), 2, 2, 2);
        // The handle type is not public. It is looked up by name in a namespace beside the
        // engine's and built through its non-public constructor.
        var handleType = engine.GetType().Assembly.GetType(engine.GetType().Namespace + ".Drawables.ScaleHandleDrawable")!;
        var maxXHandle = (WELSAVEL.R2S.R2SViewer.Core.Drawables.IPointerInteractive)Activator.CreateInstance(handleType, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
            null, [engine, new ScaleHandleId(1), 0xff0000, 0.6f, false, null, null], null)!;
        // Marked as selected, so the drag acts on it.
        handleType.GetProperty("Selected", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.SetValue(maxXHandle, true);
        var args = new WELSAVEL.R2S.R2SViewer.Core.Drawables.PointerInteractionEventArgs(maxXHandle, 0, 0);

        // A press straight ahead followed by a move 0.1 rad round drags the max-X face outward.
        await maxXHandle.OnMouseDown(new WELSAVEL.R2S.Mathematics.SphericalCoordinate(0, 0, 1), args);
        await maxXHandle.OnMouseMove(new WELSAVEL.R2S.Mathematics.SphericalCoordinate(0.1, 0, 1), args);

        Assert.True(engine.Width > 2);
        // The min-X face stays at 4 while the width grows, so the centre moves half as far. Y and
        // depth are left as they were.
        Assert.Equal(4, engine.Center!.Value.X - engine.Width / 2, 9);
        Assert.Equal((5.0, 2.0), (engine.Center.Value.Y, engine.Depth));

        var (center, width) = (engine.Center, engine.Width);
        // A move to a quarter turn the other way leaves both centre and width unchanged.
        await maxXHandle.OnMouseMove(new WELSAVEL.R2S.Mathematics.SphericalCoordinate(-Math.PI / 2, 0, 1), args);
        Assert.Equal((center, width), (engine.Center, engine.Width));
    }
}
