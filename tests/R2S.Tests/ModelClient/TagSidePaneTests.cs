/*
 * Renders each tab of the tag side pane, the tag editor and the viewer's drag control with bUnit,
 * drives them through element ids and CSS classes, and then checks both the markup and what the
 * project's services return. SetUpAsync creates a "Valves" dataset that the tests add their tags
 * to. RenderInProject cascades the project and one Notification into whatever it renders. Position
 * tests first render the viewer on a panorama and pass that instance to the details tab, so the
 * tab's point selection and the viewer's drag engine act on the same viewer.
 */
namespace R2S.Tests.ModelClient;

using System.Net;
using System.Numerics;
using System.Net.Http.Headers;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Telerik.Blazor.Components;
using WELSAVEL.R2S.Core.Client.Components;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model;
using WELSAVEL.R2S.Model.Assets;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.ProjectVisualModel;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane;
using WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components;
using WELSAVEL.R2S.Model.Client.Components;
using WELSAVEL.R2S.Model.Client.Components.Modality;
using WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Modules.PointDragging;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Model.Tags;
using WELSAVEL.R2S.Model.WebServiceContracts.Services;
using WELSAVEL.R2S.R2SViewer.Core;

/// <summary>
/// The tabs of the viewer's tag side pane and its tag editor, rendered with the program's own start-up against the stand-in
/// server in process, logged in as the administrator; prompts are answered Yes and their titles kept.
/// </summary>
public class TagSidePaneTests : ModelClientContext
{
    /// <summary>
    /// Assigned in SetUpAsync only, which is why it is initialised with null! here.
    /// </summary>
    private TagDataset valves = null!;
    /// <summary>
    /// Rendered on the first RenderInProject call and reused afterwards, so every component of one
    /// test shares a single Notification.
    /// </summary>
    private Notification? notification;

    protected override async Task SetUpAsync()
    {
        await base.SetUpAsync();
        // All tags in this class go into this dataset, except the "Pumps" tag that the links test
        // creates in a second dataset.
        valves = await CreateDatasetAsync("Valves");
    }

    /// <summary>
    /// Cascades the project and the shared Notification, then lets the caller add its own
    /// parameters to the same builder.
    /// </summary>
    private IRenderedComponent<T> RenderInProject<T>(Action<ComponentParameterCollectionBuilder<T>> parameters) where T : IComponent =>
        Render<T>(builder =>
        {
            // ??= renders the Notification only while the field is still null; later calls cascade
            // the same instance.
            builder.AddCascadingValue(project).AddCascadingValue(notification ??= Render<Notification>().Instance);
            parameters(builder);
        });

    [Fact]
    public async Task The_details_tab_lists_the_assets_the_tag_is_labelled_on_and_archives_the_tag()
    {
        var tag = await CreateTagAsync(valves, "V-1");
        var asset = await CreateAssetAsync<Asset>("Deck sphere", AssetType.Image);
        // Labels the tag on the image asset, which is what the LocationDisplay is expected to list
        // below.
        var label = await project.TagHotspots.CreateNew();
        label.ProjectId = project.ProjectId;
        label.TagId = tag.TagId;
        label.ParentAssetId = asset.AssetId;
        label.XOrPan = 0.5;
        label.YOrTilt = 0.1;
        await project.TagHotspots.CreateTagHotspot(label);
        // Set only by the TagArchived callback, so the assertion below shows that the tab raised
        // it.
        var archived = false;
        var settings = await project.TagDatasets.GetTagDatasetSettings(valves.TagDatasetId!.Value);

        var tab = RenderInProject<TagDetailsTab>(p => p.Add(x => x.CurrentTag, tag).Add(x => x.TagDataset, valves)
            .Add(x => x.TagDatasetSettings, settings)
            .Add(x => x.GetViewMode, () => ViewMode.Image).Add(x => x.TagArchived, () => archived = true));

        // WaitForAssertion retries after each render until the list matches, because the labelled
        // assets can arrive after the first render.
        tab.WaitForAssertion(() => Assert.Equal(["Deck sphere"], tab.FindComponent<LocationDisplay>().Instance.LabelledAssets.Select(a => a.Name)));
        // The tag was created without a position, so its position line reads "Not set".
        Assert.Contains("Not set", tab.Find("#tag-position").TextContent);

        await tab.InvokeAsync(() => tab.Find("#tag-archive").Click());
        tab.WaitForAssertion(() => Assert.True(archived));
        // Archiving also removes the tag from the project's count, not just raises the callback.
        Assert.Equal(0, await project.Tags.Count());
    }

    /// <summary>
    /// The project's own viewer showing a panorama asset "Deck 360" at (5, 5, 1.5).
    /// </summary>
    private async Task<IRenderedComponent<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer>> RenderViewerOnPanoramaAsync()
    {
        // Answers every getWindowInfo interop call with an 800 by 600 window at pixel ratio 1, so
        // the viewer has a size to work with under bUnit.
        JSInterop.Setup<ThreeCS.WindowInfo>("getWindowInfo", _ => true).SetResult(new ThreeCS.WindowInfo { Width = 800, Height = 600, DevicePixelRatio = 1 });
        var viewer = Render<WELSAVEL.R2S.Model.Client.Components.ThreeViewer.ThreeViewer>(p => p.Add(x => x.Project, project).Add(x => x.Id, "viewer"));
        viewer.WaitForState(() => viewer.RenderCount >= 3); // the viewer has started and taken its parameters
        // The asset is assigned straight on the instance, not as a parameter, and only after the
        // render count shows that start-up is done.
        viewer.Instance.Asset = await CreateAssetAsync<SphericalImageAsset>("Deck 360", AssetType.Spherical, new Vector3D(5, 5, 1.5));
        return viewer;
    }

    [Fact]
    public async Task Set_position_in_the_details_tab_takes_a_click_on_the_panorama_or_typed_coordinates_and_saves_and_shows_them()
    {
        var tag = await CreateTagAsync(valves, "V-1");
        var settings = await project.TagDatasets.GetTagDatasetSettings(valves.TagDatasetId!.Value);
        var viewer = await RenderViewerOnPanoramaAsync();
        // Marks the panorama as not flat, so a click is taken as a direction on it.
        viewer.Instance.IsAssetFlat = false;

        var tab = RenderInProject<TagDetailsTab>(p => p.Add(x => x.CurrentTag, tag).Add(x => x.TagDataset, valves)
            .Add(x => x.TagDatasetSettings, settings).Add(x => x.GetViewMode, () => ViewMode.Image).Add(x => x.Viewer, viewer.Instance));
        tab.WaitForAssertion(() => tab.Find("#tag-set-position"));
        await tab.InvokeAsync(() => tab.Find("#tag-set-position").Click());
        // Set position shows a single PointSelectionTool; the wait ends once it has rendered.
        tab.WaitForState(() => tab.FindComponents<WELSAVEL.R2S.Model.Client.Components.PointSelection.PointSelectionTool>().Count == 1);
        var tool = tab.FindComponent<WELSAVEL.R2S.Model.Client.Components.PointSelection.PointSelectionTool>().Instance;
        // a click on the panorama picks the direction clicked (a point cloud under the mouse would need a renderer pick);
        // clicked again until the tool, which starts listening to the viewer after it shows, has taken one
        for (var i = 0; i < 50 && tool.Position is null; i++)
        {
            // A pointer press followed by a click at the same pixel; with 200 ms between tries and
            // at most 50 tries, the tool gets about 10 seconds to pick one up.
            await viewer.InvokeAsync(() => viewer.Find("#viewer").PointerDown(new PointerEventArgs { ClientX = 500, ClientY = 200, IsPrimary = true }));
            await viewer.InvokeAsync(() => viewer.Find("#viewer").Click(new MouseEventArgs { ClientX = 500, ClientY = 200 }));
            await Task.Delay(200);
        }
        // The picked position lies at distance 1 from the origin, to six decimals, whichever
        // direction the pixel (500, 200) maps to.
        Assert.Equal(1, Vector3D.Distance(tool.Position!.Value, Vector3D.Zero), 6);
        // Typed coordinates replace the clicked ones, one Change event per axis input:
        // #PositionInputX, #PositionInputY and #PositionInputZ.
        foreach (var (axis, value) in new[] { ("X", "1.5"), ("Y", "2"), ("Z", "0.75") })
            await tab.InvokeAsync(() => tab.Find("#PositionInput" + axis).Change(value));
        await tab.InvokeAsync(() => tab.Find("#PointSelectionSave").Click());

        // Each coordinate is shown in metres to three decimals, so 1.5 reads "1.500 m".
        tab.WaitForAssertion(() => Assert.Equal("X: 1.500 m Y: 2.000 m Z: 0.750 m", string.Join(" ", tab.FindAll("#tag-position span").Select(x => x.TextContent))));
        // The stored position is the typed (1.5, 2, 0.75), not the clicked direction.
        Assert.Equal(new Vector3D(1.5, 2, 0.75), (await project.Tags.GetTag(tag.TagId!.Value)).Position);
        // Saving also closes the tool.
        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll(".point-selection-tool")));
    }

    [Fact]
    public async Task A_placed_tag_is_moved_along_an_arrow_of_the_drag_control_and_saved()
    {
        var tag = await CreateTagAsync(valves, "V-1");
        // Placed and read back before rendering, so CurrentTag carries the stored (1, 2, 0) and
        // Set position starts a drag from it.
        await project.Tags.SetPosition(tag.TagId!.Value, new Vector3D(1, 2, 0));
        tag = await project.Tags.GetTag(tag.TagId!.Value);
        var settings = await project.TagDatasets.GetTagDatasetSettings(valves.TagDatasetId!.Value);
        var viewer = await RenderViewerOnPanoramaAsync();
        var tab = RenderInProject<TagDetailsTab>(p => p.Add(x => x.CurrentTag, tag).Add(x => x.TagDataset, valves)
            .Add(x => x.TagDatasetSettings, settings).Add(x => x.GetViewMode, () => ViewMode.Image).Add(x => x.Viewer, viewer.Instance));
        tab.WaitForAssertion(() => tab.Find("#tag-set-position"));

        await tab.InvokeAsync(() => tab.Find("#tag-set-position").Click());
        var engine = viewer.Instance.PointDragEngine;
        // Because the tag already has a position, Set position starts the viewer's drag engine
        // rather than waiting for a click.
        Assert.True(engine.IsDragActive);
        // what the X arrow does on a mouse move to the right, the camera facing north (its renderer pick is not followed here)
        var moved = PointDragUtility.GetPointDragMovementVector(new CameraOrientation(0), new MouseMovement(Vector2.Zero, new Vector2(0.1f, 0)),
            viewer.Instance.View.Position, engine.Position!.Value, engine.Position.Value, viewer.Instance.View.Zoom, TranslationLineAxisEnum.X);
        // Applied as the end of a drag, which updates the position the tool shows.
        await tab.InvokeAsync(() => engine.SetPositionAfterDrag(moved));
        // The :0.000 format matches the tool's three-decimal display.
        tab.WaitForAssertion(() => Assert.Contains($"X: {moved.X:0.000} m", tab.Find("#PointSelectionPosition").TextContent));
        await tab.InvokeAsync(() => tab.Find("#PointSelectionSave").Click());

        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll(".point-selection-tool")));
        // A rightward move with the camera at yaw 0 pushes X above its start of 1.
        Assert.True(moved.X > 1);
        Assert.Equal(moved, (await project.Tags.GetTag(tag.TagId!.Value)).Position);
        // Saving ends dragging mode as well as closing the tool.
        Assert.False(engine.IsDraggingModeActive);
    }

    [Fact]
    public void An_arrow_drag_moves_the_point_along_its_axis_as_far_and_in_the_direction_the_mouse_moved_as_seen_from_the_camera()
    {
        var start = new Vector3D(1, 2, 0);
        var right = new MouseMovement(Vector2.Zero, new Vector2(0.3f, 0.1f));
        var up = new MouseMovement(Vector2.Zero, new Vector2(0, -0.5f));
        // The camera stays at (1, -2, 0) with zoom 2 and the point at start; only yaw, mouse move
        // and axis vary.
        Vector3D Drag(double yawDegrees, MouseMovement mouse, TranslationLineAxisEnum axis) =>
            PointDragUtility.GetPointDragMovementVector(new CameraOrientation(yawDegrees), mouse, new Vector3D(1, -2, 0), start, start, 2, axis);
        // Expected travel is the mouse distance times the camera-to-point distance over the zoom.
        // The camera (1, -2, 0) is 4 from (1, 2, 0) and the zoom is 2, so a move of (0.3, 0.1), of
        // length √0.1 ≈ 0.316, travels about 0.632.
        var distance = right.MouseMovementDistance * 4 / 2;

        Assert.Equal(start + new Vector3D(distance, 0, 0), Drag(-20, right, TranslationLineAxisEnum.X));
        // At yaw 180 the camera faces the other way, so the same rightward move goes toward -X.
        Assert.Equal(start + new Vector3D(-distance, 0, 0), Drag(180, right, TranslationLineAxisEnum.X));
        // At yaw 90 the same move gives no X movement at all, so the point stays where it was.
        Assert.Equal(start, Drag(90, right, TranslationLineAxisEnum.X));
        // An upward move of 0.5 travels 0.5 × 4 / 2 = 1; at yaw 200 that goes toward -Y.
        Assert.Equal(start + new Vector3D(0, -1, 0), Drag(200, up, TranslationLineAxisEnum.Y));
        // The same upward move on the Z arrow at yaw 300 raises the point by 1.
        Assert.Equal(start + new Vector3D(0, 0, 1), Drag(300, up, TranslationLineAxisEnum.Z));
    }

    [Fact]
    public async Task A_metadata_value_is_edited_in_place_and_saved_with_its_type()
    {
        // An Integer schema field "Pressure" is added to the dataset before the tag exists, so the
        // metadata tab has one item for it.
        await Services.GetRequiredService<ServiceContext>().GetService<ITagDatasetMetadataSchemaService>().CallAsync(s => s.CreateTagDatasetMetadataSchema(
            new TagDatasetMetadataSchemaDto { TagDatasetId = valves.TagDatasetId!.Value, Name = "Pressure", MetadataType = MetadataType.Integer.ToString() }));
        var tag = await CreateTagAsync(valves, "V-1");
        var settings = await project.TagDatasets.GetTagDatasetSettings(valves.TagDatasetId!.Value);

        var tab = RenderInProject<TagMetadataTab>(p => p.Add(x => x.CurrentTag, tag)
            .Add(x => x.TagDatasetSettings, settings));
        tab.WaitForAssertion(() => Assert.Contains("Not set", tab.Find(".tag-metadata-item").TextContent));

        // MouseUp on the item opens its inline editor; the input shows up on a later render.
        await tab.InvokeAsync(() => tab.Find(".tag-metadata-item").MouseUp());
        tab.WaitForAssertion(() => tab.Find(".tag-metadata-item input"));
        await tab.InvokeAsync(() => tab.Find(".tag-metadata-item input").Change("12"));
        // The confirm button reacts to MouseDown, which is why no Click is sent.
        await tab.InvokeAsync(() => tab.Find(".tag-metadata-item .btn-primary").MouseDown());

        tab.WaitForAssertion(() => Assert.Equal("12", tab.Find(".tag-metadata-value").TextContent.Trim()));
        // Stored as IntegerTagMetadata holding 12, so the typed text "12" was converted to the
        // field's type.
        Assert.Equal(12, (await tag.GetMetadata()).OfType<WELSAVEL.R2S.Model.Tags.Metadata.IntegerTagMetadata>().Single().IntegerValue);
    }

    [Fact]
    public async Task The_links_tab_finds_tags_of_other_datasets_and_links_them()
    {
        var tag = await CreateTagAsync(valves, "V-1");
        // "P-2" matches "P" but sits in the same dataset, so the search must leave it out.
        await CreateTagAsync(valves, "P-2");
        var pump = await CreateTagAsync(await CreateDatasetAsync("Pumps"), "P-1");
        var settings = await project.TagDatasets.GetTagDatasetSettings(valves.TagDatasetId!.Value);

        var tab = RenderInProject<TagR2STagsTab>(p => p.Add(x => x.CurrentTag, tag)
            .Add(x => x.TagDatasetSettings, settings));
        await tab.InvokeAsync(() => tab.Find("#tag-link-add").Click());
        await tab.InvokeAsync(() => tab.Find("#tag-link-search input").Input("P"));

        // Only "P-1", from the other dataset, is offered for "P".
        tab.WaitForAssertion(() => Assert.Equal(["P-1"], tab.FindAll(".k-list-item").Select(item => item.TextContent.Trim())));
        await tab.InvokeAsync(() => tab.Find(".k-list-item").Click());
        await tab.InvokeAsync(() => tab.Find("#tag-link-save").Click());

        tab.WaitForAssertion(async () => Assert.Equal([pump.TagId!.Value], (await project.TagConnections.GetTagConnections(tag.TagId!.Value)).Select(c => c.TagId!.Value)));
        // After saving, the link section closes.
        tab.WaitForAssertion(() => Assert.Empty(tab.FindAll("#tag-link-section")));
    }

    [Fact]
    public async Task An_uploaded_attachment_is_listed_previewed_from_its_file_route_and_deleted()
    {
        var tag = await CreateTagAsync(valves, "V-1");
        var tab = RenderInProject<TagAttachmentsTab>(p => p.Add(x => x.CurrentTag, tag));
        // A new tag starts with no attachments.
        tab.WaitForAssertion(() => Assert.Empty(tab.Instance.TagAttachments));

        var http = Services.GetRequiredService<HttpClient>();
        // Four bytes posted under the form field "files" as valve.png with the content type
        // image/png.
        var content = new MultipartFormDataContent { { new ByteArrayContent([137, 80, 78, 71]) { Headers = { ContentType = new MediaTypeHeaderValue("image/png") } }, "files", "valve.png" } };
        (await http.PostAsync(tab.Instance.FileUploadUrl().TrimStart('/'), content)).EnsureSuccessStatusCode();
        var file = new UploadFileInfo { Name = "valve.png", Size = 4 };
        // The upload component's select and success events are raised by hand after the direct
        // post, in the order the component raises them.
        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentFileSelected(new UploadSelectEventArgs { Files = [file] }));
        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentUploadSuccess(new UploadSuccessEventArgs { Files = [file], FileInfo = file }));

        // Allows up to 5 seconds for the grid to list the file.
        tab.WaitForAssertion(() => Assert.Contains("valve.png", tab.Find(".k-grid").TextContent), TimeSpan.FromSeconds(5));
        await tab.InvokeAsync(() => tab.Find(".k-master-row td").Click());
        var source = tab.Find("#tag-attachment-preview-image").GetAttribute("src")!;
        // The preview source is a server route that returns the uploaded bytes with their content
        // type.
        var preview = await http.GetAsync(source.TrimStart('/'));
        Assert.Equal("image/png", preview.Content.Headers.ContentType!.MediaType);
        Assert.Equal([137, 80, 78, 71], await preview.Content.ReadAsByteArrayAsync());

        await tab.InvokeAsync(() => tab.Find(".tag-attachment-delete").Click());
        tab.WaitForAssertion(() => Assert.Empty(tab.Instance.TagAttachments));
        // After the delete, the same route answers 404.
        Assert.Equal(HttpStatusCode.NotFound, (await http.GetAsync(source.TrimStart('/'))).StatusCode);
    }

    [Fact]
    public async Task An_upload_of_no_files_or_of_two_files_of_one_name_is_cancelled_and_a_failed_upload_is_reported()
    {
        var tab = RenderInProject<TagAttachmentsTab>(p => p.Add(x => x.CurrentTag, CreateTagAsync(valves, "V-1").Result));
        var none = new UploadSelectEventArgs { Files = [] };
        // The second name differs only by a trailing space and the sizes differ, so the two still
        // count as one name and the selection is cancelled.
        var twice = new UploadSelectEventArgs { Files = [new UploadFileInfo { Name = "a.pdf", Size = 1 }, new UploadFileInfo { Name = "a.pdf ", Size = 2 }] };

        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentFileSelected(none));
        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentFileSelected(twice));
        await tab.InvokeAsync(() => tab.Instance.OnTagAttachmentUploadError(new UploadErrorEventArgs
        {
            FileInfo = new UploadFileInfo { Name = "b.pdf" },
            Request = new UploadHttpRequest { Status = 400, ResponseText = "No file was uploaded." },
        }));

        Assert.True(none.IsCancelled);
        Assert.True(twice.IsCancelled);
        // One prompt each for the empty selection, the duplicate name and the failed upload.
        Assert.Equal(3, Prompts.Count);
        // A form with no "files" part is refused by the upload route with 400.
        var response = await Services.GetRequiredService<HttpClient>().PostAsync(tab.Instance.FileUploadUrl().TrimStart('/'), new MultipartFormDataContent { { new StringContent("x"), "name" } });
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
    }

    [Fact]
    public async Task A_tag_chosen_while_the_pane_is_closed_opens_the_pane_at_that_tag()
    {
        var tag = await CreateTagAsync(valves, "V-1");
        // Rendered without a TagId, the pane stays closed.
        var pane = RenderInProject<TagSidePane>(p => p.Add(x => x.RightToolbarTabState, new RightToolbarTabState()).Add(x => x.GetViewMode, () => ViewMode.Image));
        Assert.Empty(pane.FindAll(".right-toolbar-panel"));

        // Setting TagId on a closed pane opens it at that tag.
        pane.Render(p => p.Add(x => x.TagId, tag.TagId));

        pane.WaitForAssertion(() => Assert.Equal("V-1", pane.Find("#tag-name").TextContent));
        Assert.True(pane.Instance.IsOpen);
    }

    [Fact]
    public async Task Cancel_in_the_point_selection_then_in_the_tag_editor_closes_the_pane_and_ends_the_modal_mode()
    {
        var viewer = await RenderViewerOnPanoramaAsync();
        var pane = RenderInProject<TagSidePane>(p => p.Add(x => x.RightToolbarTabState, new RightToolbarTabState()).Add(x => x.Viewer, viewer.Instance));
        await pane.InvokeAsync(pane.Instance.OpenInCreateMode);
        pane.WaitForAssertion(() => pane.Find("#tag-editor-name"));
        await pane.InvokeAsync(() => pane.Instance.TagEditor.PointSelectionTool.StartSettingPosition(null)); // Set position needs an aligned point cloud
        // Re-rendered so that the tool's buttons appear.
        pane.Render();
        pane.WaitForAssertion(() => pane.Find("#PointSelectionCancel"));
        // Point selection turns on the application-wide modal mode.
        Assert.True(Services.GetRequiredService<ModalManager>().IsModalModeEnabled);

        await pane.InvokeAsync(() => pane.Find("#PointSelectionCancel").Click());
        // The point selection is cancelled before the editor; the editor's cancel then closes the
        // pane.
        await pane.InvokeAsync(() => pane.Find("#tag-editor-cancel").Click());

        pane.WaitForAssertion(() => Assert.Empty(pane.FindAll("#tag-editor")));
        Assert.False(pane.Instance.IsOpen);
        // Modal mode ends once both cancels have run.
        Assert.False(Services.GetRequiredService<ModalManager>().IsModalModeEnabled);
    }

    [Fact]
    public async Task The_editor_creates_a_tag_in_the_dataset_chosen_and_loads_an_existing_tag_to_edit()
    {
        // Without a TagId, the editor starts a new tag.
        var editor = RenderInProject<TagEditor>(p => p.Add(x => x.OnSave, _ => { }).Add(x => x.OnCancel, () => { }));
        editor.WaitForAssertion(() => editor.Find("#tag-editor-name"));

        await editor.InvokeAsync(() => editor.Find("#tag-editor-save").Click());
        // Saving with no dataset and no name fails validation and creates nothing.
        editor.WaitForAssertion(() => Assert.True(editor.Instance.HasFailedValidation));
        Assert.Equal(0, await project.Tags.Count());

        // The dataset select takes the numeric id as text: the first .Value unwraps the nullable
        // TagId, the second gives its number.
        await editor.InvokeAsync(() => editor.Find("#tag-editor-dataset").Change(valves.TagDatasetId!.Value.Value.ToString()));
        await editor.InvokeAsync(() => editor.Find("#tag-editor-name").Change("V-9"));
        await editor.InvokeAsync(() => editor.Find("#tag-editor-save").Click());
        // Polls up to 100 times at 100 ms for the save to reach the project.
        for (var wait = 0; wait < 100 && await project.Tags.Count() == 0; wait++) await Task.Delay(100);

        var tag = (await project.Tags.FindAll()).Single();
        Assert.Equal(("V-9", valves.TagDatasetId), (tag.Name, tag.TagDatasetId));

        // Passing the TagId loads the existing tag, so IsNew is false and the name field is
        // filled.
        var edit = RenderInProject<TagEditor>(p => p.Add(x => x.TagId, tag.TagId).Add(x => x.OnSave, _ => { }).Add(x => x.OnCancel, () => { }));
        edit.WaitForAssertion(() => Assert.Equal("V-9", edit.Find("#tag-editor-name").GetAttribute("value")));
        Assert.False(edit.Instance.IsNew);
    }
}
