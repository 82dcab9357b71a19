/*
 * Checks the viewer's measurement and markup tools in a fresh project that displays English units
 * and holds one spherical asset at the origin. Line measurements are made through
 * CreateMeasurementAsync and markups through project.Markups; both are saved to the in-process
 * server and read back from it. Area and line objects are built directly and driven through their
 * non-public members by the Invoke helper. Components are rendered with bUnit and driven through
 * their markup.
 */
namespace R2S.Tests.ModelClient;

using System.Reflection;
using Bunit;
using Codify.Common.WebServices;
using Microsoft.Extensions.DependencyInjection;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Measurements;
using WELSAVEL.R2S.Model.Client.Components.Measurements;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.MeasurementEngine;
using WELSAVEL.R2S.Model.DataTransfer.Constants;

/// <summary>
/// The measurement and markup tools of the viewer: their lists, their computations and their saving, against the server in process
/// as the administrator.
/// </summary>
public class MeasurementMarkupTests : ModelClientContext
{
    /// <summary>
    /// Set in SetUpAsync before each test runs. Every measurement and markup the tests make hangs
    /// from this asset, so the lists fetched for it hold only what the current test made.
    /// </summary>
    private Asset asset = null!;

    /// <summary>
    /// Becomes the display unit of the project that the base set-up creates; the distance display
    /// test reads feet and inches because of it.
    /// </summary>
    protected override DisplayMeasurementUnit Units => DisplayMeasurementUnit.English;

    protected override async Task SetUpAsync()
    {
        await base.SetUpAsync();
        // The base set-up must run first, because it logs in and creates the project that
        // CreateAssetAsync saves into.
        asset = await CreateAssetAsync<SphericalImageAsset>("Deck 360", AssetType.Spherical, new Vector3D(0, 0, 0));
    }

    [Fact]
    public async Task The_measurements_in_view_are_listed_and_choosing_one_opens_it_for_editing()
    {
        Measurement saved = await CreateMeasurementAsync("Deck width", new Vector3D(0, 0, 0), new Vector3D(4, 0, 0));
        var viewer = new ThreeViewer();
        // The viewer is never rendered, so its measurement engine is set by reflection to give
        // MeasurementResults an engine to call.
        typeof(ThreeViewer).GetProperty(nameof(ThreeViewer.ViewerMeasurementEngine))!.SetValue(viewer, new ViewerMeasurementEngine(viewer, new MeasurementService()));
        MeasurementId? opened = null;
        var measurements = (await project.Measurements.GetMeasurementsForAsset(asset)).ToList();

        // Meters is passed here, which overrides the project's English unit for this component
        // only.
        var results = Render<MeasurementResults>(parameters => parameters
            .Add(p => p.Viewer, viewer)
            .Add(p => p.Measurements, measurements)
            .Add(p => p.DisplayMeasurementUnit, DisplayMeasurementUnit.Meters)
            .Add(p => p.OnOpenInEdit, id => opened = id));
        // Clicking the chip's content calls OnOpenInEdit, and the handler above records the id it
        // receives in opened.
        results.Find(".measurement-chip .k-chip-content").Click();

        Assert.Contains("Deck width", results.Find(".measurements").TextContent);
        // The badge shows one, as the asset holds only the measurement made above.
        Assert.Equal("1", results.Find(".result-count-badge").TextContent);
        Assert.Equal(saved.MeasurementId, opened);
    }

    [Fact]
    public void The_area_of_a_measured_polygon_is_the_area_it_encloses_in_its_own_plane()
    {
        // The second argument is false here and true in the plan-area test. The null! argument is
        // a dependency these calls do not reach.
        var area = new MeasurementArea(new BasicId(Guid.NewGuid()), false, null!, new MeasurementService());
        // This is a 4 by 3 rectangle in plan, tilted so its second side also rises 3 in Z. That
        // side runs from (4,0,0) to (4,3,3) and has length √18 ≈ 4.243, so the true area is 4·√18
        // ≈ 16.971, while its plan footprint would be 12.
        Vector3D[] corners = [new(0, 0, 0), new(4, 0, 0), new(4, 3, 3), new(0, 3, 3)];
        // Each line joins corner i to the next one. The modulo sends the last line (i = 3) back to
        // corner 0, which closes the outline.
        for (int i = 0; i < corners.Length; i++)
        {
            var line = new MeasurementLine(area);
            // Invoke finds the method by its name and by the runtime types of its arguments, so
            // each corner must be passed as a Vector3D.
            Invoke(line, "UpdatePosition1", corners[i]);
            Invoke(line, "UpdatePosition2", corners[(i + 1) % corners.Length]);
            area.Lines.Add(line);
        }

        Invoke(area, "CalculateArea");

        // Compared to nine decimal places, since 4·√18 = 16.970562748…
        Assert.Equal(4 * Math.Sqrt(18), area.GetCalculatedMeasurement()!.Value, 9);
        Assert.Equal("16.971 m²", MeasurementToDisplayTextUtility.GetDisplayText(area, DisplayMeasurementUnit.Meters, false));
        // Metres are shown with three decimals. In English units, 16.97056 m² × 10.7639 ft²/m² ≈
        // 182.67 ft², shown with two.
        Assert.Equal("182.67 ft²", MeasurementToDisplayTextUtility.GetDisplayText(area, DisplayMeasurementUnit.English, false));
    }

    [Fact]
    public void A_plan_area_is_complete_and_can_be_saved_once_closed_on_its_first_point()
    {
        var area = new MeasurementArea(new BasicId(Guid.NewGuid()), true, null!, new MeasurementService());
        Vector3D[] corners = [new(0, 0, 0), new(4, 0, 0), new(4, 3, 0), new(0, 3, 0)];
        for (int i = 0; i < corners.Length; i++)
        {
            var line = new MeasurementLine(area);
            Invoke(line, "UpdatePosition1", corners[i]);
            Invoke(line, "UpdatePosition2", corners[(i + 1) % corners.Length]);
            area.Lines.Add(line);
        }

        // All four sides are present, the closing one included, yet the area is not complete until
        // PrimaryMeasurementPointsComplete is set.
        Assert.False(area.IsComplete);
        area.PrimaryMeasurementPointsComplete = true;
        Assert.True(area.IsComplete);
    }

    [Fact]
    public void Distances_between_two_positions_are_shown_in_feet_and_inches_in_an_imperial_project()
    {
        var display = Render<PositionsDistanceDisplay>(parameters => parameters
            .AddCascadingValue(project)
            .Add(p => p.FirstPosition, new Vector3D(0, 0, 0))
            .Add(p => p.SecondPosition, new Vector3D(1, 0.0254, -2)));

        // 1 m = 39.37 in, shown as 3' 3.37"; 0.0254 m is exactly 1 in; -2 m = -78.74 in, shown as
        // -6' 6.74" with the sign in front of the feet.
        Assert.Equal(["ΔX 3' 3.37\"", "ΔY 0' 1\"", "ΔZ -6' 6.74\""], display.FindAll("div div").Select(d => d.TextContent));
    }

    [Fact]
    public async Task A_measurement_is_saved_read_back_and_deleted()
    {
        // Returned as read back from the server, so it carries the MeasurementId that the later
        // calls need.
        Measurement saved = await CreateMeasurementAsync("Pier gap", new Vector3D(1, 0, 0), new Vector3D(1, 2, 0));

        saved.Name = "Pier gap (checked)";
        await project.Measurements.SaveMeasurement(saved);
        // Read after the rename is saved and before the delete, so it holds the stored name and
        // both points.
        var read = await project.Measurements.GetMeasurement(saved.MeasurementId!.Value);
        await project.Measurements.DeleteMeasurement(saved.MeasurementId!.Value);

        Assert.Equal(("Pier gap (checked)", 2), (read.Name, read.MeasurementPoints.Count));
        // The asset held only this measurement, so an empty list shows that the delete reached the
        // server.
        Assert.Empty(await project.Measurements.GetMeasurementsForAsset(asset));
    }

    [Fact]
    public async Task Saving_a_markup_changed_by_someone_else_since_it_was_read_faults()
    {
        var polygon = new MarkupPolygon(project.Context) { Name = "Crack", ParentAssetId = asset.AssetId, MarkupType = MarkupType.Data, IsPublic = true };
        polygon.PolygonPoints = [new MarkupPolygonPoint(project.Context) { XOrPan = 0, YOrTilt = 0 }, new MarkupPolygonPoint(project.Context) { XOrPan = 1, YOrTilt = 0 }, new MarkupPolygonPoint(project.Context) { XOrPan = 1, YOrTilt = 1 }];
        await project.Markups.CreateMarkupPolygon(polygon);
        // mine and theirs are two separate reads of the same polygon: one through the asset's list
        // and one by id.
        MarkupPolygon mine = (await project.Markups.GetPolygonsForAsset(asset)).Single();
        MarkupPolygon theirs = await project.Markups.GetPolygonMarkup(mine.MarkupPolygonId!.Value);

        theirs.Description = "Widened";
        // theirs is saved first, so mine now holds the state that was read before that save.
        await project.Markups.SaveMarkupPolygon(theirs);
        mine.Description = "Sealed";

        // Saving the out-of-date copy throws FaultException. The check below shows that the server
        // kept the description saved through theirs.
        await Assert.ThrowsAsync<FaultException>(() => project.Markups.SaveMarkupPolygon(mine));
        Assert.Equal("Widened", (await project.Markups.GetPolygonMarkup(mine.MarkupPolygonId!.Value)).Description);
    }

    [Fact]
    public async Task Locking_a_markup_in_its_edit_form_saves_the_lock_and_opens_it_read_only_afterwards()
    {
        var polygon = new MarkupPolygon(project.Context) { Name = "Guard", ParentAssetId = asset.AssetId, MarkupType = MarkupType.Data };
        polygon.PolygonPoints = [new MarkupPolygonPoint(project.Context) { XOrPan = 0, YOrTilt = 0 }, new MarkupPolygonPoint(project.Context) { XOrPan = 1, YOrTilt = 0 }, new MarkupPolygonPoint(project.Context) { XOrPan = 1, YOrTilt = 1 }];
        await project.Markups.CreateMarkupPolygon(polygon);
        // Points the static Locator at this test's container before the edit form renders.
        Locator.Services = Services;
        // Rendered only to get an instance, which the edit form receives as a cascading value.
        var notification = Render<WELSAVEL.R2S.Core.Client.Components.Notification>().Instance;
        // Renders the edit form for a markup, loads the markup on the renderer's dispatcher, then
        // re-renders so the fields show the loaded state. It is called once before the lock is
        // saved and once after.
        async Task<IRenderedComponent<WELSAVEL.R2S.Model.Client.Areas.Annotations.Components.MarkupPolygonEdit>> Open(MarkupPolygon markup)
        {
            var edit = Render<WELSAVEL.R2S.Model.Client.Areas.Annotations.Components.MarkupPolygonEdit>(parameters => parameters
                .AddCascadingValue(project).AddCascadingValue(notification).Add(p => p.SelectedMarkupPolygon, markup));
            await edit.InvokeAsync(() => edit.Instance.LoadEntity(null, false));
            edit.Render();
            return edit;
        }

        var form = await Open((await project.Markups.GetPolygonsForAsset(asset)).Single());
        // Nothing has changed yet, so save stays disabled until the lock box is ticked.
        Assert.True(form.Find("#markup-save").HasAttribute("disabled"));
        form.Find("#markup-polygon-locked").Change(true);
        Assert.False(form.Find("#markup-save").HasAttribute("disabled"));
        await form.Find("form").SubmitAsync();

        // Read again from the server, so the lock is checked as stored and not as the form holds
        // it.
        var locked = (await project.Markups.GetPolygonsForAsset(asset)).Single();
        Assert.True(locked.IsLocked);
        var reopened = await Open(locked);
        // When the form is opened from the locked copy, the lock box stays ticked but is disabled,
        // and the name can no longer be edited.
        Assert.True(reopened.Find("#markup-polygon-locked").HasAttribute("checked"));
        Assert.True(reopened.Find("#markup-polygon-locked").HasAttribute("disabled"));
        Assert.True(reopened.Find("#markup-polygon-name").HasAttribute("disabled"));
    }

    [Fact]
    public async Task The_annotation_search_lists_the_markups_and_measurements_matching_the_term()
    {
        await CreateMeasurementAsync("Crack width", new Vector3D(0, 0, 0), new Vector3D(0.5, 0, 0));
        await CreateMeasurementAsync("Deck width", new Vector3D(0, 0, 0), new Vector3D(4, 0, 0));
        var polygon = new MarkupPolygon(project.Context) { Name = "Crack", ParentAssetId = asset.AssetId, MarkupType = MarkupType.Data, IsPublic = true };
        polygon.PolygonPoints = [new MarkupPolygonPoint(project.Context) { XOrPan = 0, YOrTilt = 0 }, new MarkupPolygonPoint(project.Context) { XOrPan = 1, YOrTilt = 0 }, new MarkupPolygonPoint(project.Context) { XOrPan = 1, YOrTilt = 1 }];
        await project.Markups.CreateMarkupPolygon(polygon);

        var search = Render<WELSAVEL.R2S.Model.Client.Components.AnnotationSearch.AnnotationSearch>(parameters => parameters
            .AddCascadingValue(project)
            .Add(p => p.Viewer, new ThreeViewer()));
        // The term is lower case, yet it finds "Crack" and "Crack width"; "Deck width" does not
        // match.
        search.Find("#annotation-search-term").Input("crack");

        // The names are sorted before comparing, so the order of the cards does not matter. The
        // search runs asynchronously, so the check is retried for up to ten seconds.
        search.WaitForAssertion(() => Assert.Equal(["Crack", "Crack width"], search.FindAll(".annotation-card-name").Select(e => e.TextContent).Order()), TimeSpan.FromSeconds(10));
        Assert.Equal("2", search.Find("#annotation-search-count").TextContent);
    }

    /// <summary>
    /// Saves a public two-point line measurement on the test asset, then finds it again by name.
    /// Single throws if the asset holds no measurement or several with that name, so names must
    /// differ within a test.
    /// </summary>
    private async Task<Measurement> CreateMeasurementAsync(string name, Vector3D first, Vector3D second)
    {
        var measurement = new Measurement(project.Context) { Name = name, MeasurementType = MeasurementType.Line, IsPublic = true, ParentAssetId = asset.AssetId };
        measurement.MeasurementPoints =
        [
            new WELSAVEL.R2S.Model.MeasurementPoint(project.Context) { X = first.X, Y = first.Y, Z = first.Z },
            new WELSAVEL.R2S.Model.MeasurementPoint(project.Context) { X = second.X, Y = second.Y, Z = second.Z },
        ];
        await project.Measurements.CreateMeasurement(measurement);
        return (await project.Measurements.GetMeasurementsForAsset(asset)).Single(m => m.Name == name);
    }

    [Fact]
    public async Task The_scene_gives_its_cameras_the_render_distance_as_far_plane_so_a_pointer_can_be_unprojected()
    {
        var scene = new R2SScene(new ThreeCS.Three(JSInterop.JSRuntime), new GlobalVisualSettings());
        var camera = await WELSAVEL.R2S.R2SViewer.ThreeCS.Cameras.ThreePerspectiveCamera.CreateAsync(scene.Three, 90, 1.5, 0.01, scene.CameraFar);

        // The scene's far plane equals the default point-cloud render distance.
        Assert.Equal(new GlobalVisualSettings().PointCloudRenderDistance, scene.CameraFar);
        // Matrix4x4.Invert returns false for a singular matrix. Success shows that the projection,
        // built with near 0.01 and this far plane, can be inverted to unproject a pointer.
        Assert.True(System.Numerics.Matrix4x4.Invert(camera.ProjectionMatrix, out _));
    }

    /// <summary>
    /// Calls an instance method, public or not, chosen by its name and by the runtime types of the
    /// arguments. A null argument throws in GetType, and a method that is not found ends in a
    /// NullReferenceException.
    /// </summary>
    private static void Invoke(object target, string method, params object[] arguments) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, arguments.Select(a => a.GetType()).ToArray())!.Invoke(target, arguments);
}
