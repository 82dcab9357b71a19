// Stand-in for the R2S backend: the plain HTTP endpoints of the model area. Files the client only reads (asset tiles
// and their info, asset documents and videos, point-cloud files) are served from the folder that appsettings.json names
// (ModelFiles:Folder, relative to the folder the server is started in), laid out as the URLs are: the file for
// api/model/projects/{project resource id}/{path} is {folder}/projects/{project resource id}/{path}, or that path with
// an extension (e.g. tile/0_0_0_0_0.jpg, info.json), which also gives the content type. Files the client uploads
// (tag attachments, components, icons) are kept in the model store.
using System.IO.Compression;
using Microsoft.AspNetCore.StaticFiles;
using R2S.Server.Services.Model;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.DataTransfer.Constants;
using WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects;

namespace R2S.Server.Hosting;

public static class ModelFiles
{
    public const string TagIcons = "tags";
    public const string AssetIcons = "assets";

    private static readonly FileExtensionContentTypeProvider contentTypes = new();

    public static void MapModelFiles(this IEndpointRouteBuilder endpoints)
    {
        string folder = Path.GetFullPath(endpoints.ServiceProvider.GetRequiredService<IConfiguration>()["ModelFiles:Folder"] ?? "model-files");
        ModelStore store = endpoints.ServiceProvider.GetRequiredService<ModelStore>();

        RouteGroupBuilder group = endpoints.MapGroup(string.Empty).AddEndpointFilter(async (context, next) =>
        {
            if (context.HttpContext.RequestServices.GetRequiredService<UserSession>().User == null)
                return Results.Unauthorized();
            try
            {
                return await next(context);
            }
            catch (Codify.Common.WebServices.FaultException fault)
            {
                return Results.Text(fault.Message, statusCode: StatusCodes.Status404NotFound);
            }
        });

        group.MapGet("api/model/projects/{projectResourceId:guid}/components/file/{fileName}", (Guid projectResourceId, string fileName) =>
        {
            lock (store)
            {
                ProjectRecord project = store.GetProject(projectResourceId);
                ComponentRecord component = store.Components.FirstOrDefault(c => c.ProjectId == project.ProjectId && c.Component.FileName == fileName);
                return component == null ? Results.NotFound() : Results.Bytes(component.Data, ContentType(fileName));
            }
        });

        group.MapPost("api/model/projects/{projectResourceId:guid}/components/upload", async (Guid projectResourceId, HttpRequest request) =>
        {
            IFormFileCollection files = (await request.ReadFormAsync()).Files;
            foreach (IFormFile file in files)
            {
                string extension = Path.GetExtension(file.FileName).ToLowerInvariant();
                if (!ComponentService.SupportedFileExtensions.Contains(extension))
                    return Results.Text($"'{file.FileName}' is not a component file: use {string.Join(", ", ComponentService.SupportedFileExtensions)}.", statusCode: StatusCodes.Status400BadRequest);
                if (file.Length > ComponentService.MaximumFileSizeInBytes)
                    return Results.Text($"'{file.FileName}' is larger than {ComponentService.MaximumFileSizeInBytes / (1024 * 1024)} MB.", statusCode: StatusCodes.Status400BadRequest);
            }
            foreach (IFormFile file in files)
            {
                byte[] data = await ReadAsync(file);
                lock (store)
                {
                    ProjectRecord project = store.GetProject(projectResourceId);
                    int componentId = store.NewId();
                    store.Components.Add(new ComponentRecord
                    {
                        ProjectId = project.ProjectId,
                        Data = data,
                        Component = new ComponentDto
                        {
                            ComponentId = componentId,
                            ResourceId = Guid.NewGuid(),
                            Name = Path.GetFileNameWithoutExtension(file.FileName),
                            FileName = $"{componentId}{Path.GetExtension(file.FileName).ToLowerInvariant()}",
                            Format = Path.GetExtension(file.FileName).Equals(".fbx", StringComparison.OrdinalIgnoreCase) ? ComponentFormat.Fbx : ComponentFormat.Gltf,
                            Position = new Vector3Dto(),
                            Orientation = new Vector3Dto(),
                            Scale = new Vector3Dto { X = 1, Y = 1, Z = 1 },
                            UploadedUtc = DateTime.UtcNow,
                        },
                    });
                }
            }
            return Results.Ok();
        });

        group.MapGet("api/model/projects/{projectResourceId:guid}/cover-image", (Guid projectResourceId) =>
        {
            lock (store)
            {
                ProjectCoverImageDto image = store.GetProject(projectResourceId).CoverImage;
                return image == null ? Results.NotFound() : Results.Bytes(image.Data, ContentType("cover" + image.FileExtension));
            }
        });

        group.MapGet("api/model/projects/{projectResourceId:guid}/{**path}", (Guid projectResourceId, string path) =>
        {
            string file = FindFile(Path.Combine(folder, "projects", projectResourceId.ToString()), path);
            return file == null ? Results.NotFound() : Results.File(file, ContentType(file), enableRangeProcessing: true);
        });

        group.MapGet("api/model/project/{projectResourceId:guid}/{kind:regex(^(tags|assets)$)}/icons/files/{fileName}", (Guid projectResourceId, string kind, string fileName) =>
        {
            lock (store)
            {
                IconRecord icon = store.Icons.FirstOrDefault(i => i.ProjectResourceId == projectResourceId && i.Kind == kind && i.FileName == fileName);
                if (icon != null)
                    return Results.Bytes(icon.Data, ContentType(fileName));
            }

            return BuiltInIcon(fileName);
        });

        group.MapPost("api/model/project/{projectResourceId:guid}/{kind:regex(^(tags|assets)$)}/icons/files", async (Guid projectResourceId, string kind, HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            IFormFileCollection files = form.Files;
            if (files.Any(file => !Path.GetExtension(file.FileName).Equals(".svg", StringComparison.OrdinalIgnoreCase)))
                return Results.Text("Icons must be SVG files.", statusCode: StatusCodes.Status400BadRequest);
            foreach (IFormFile file in files)
            {
                byte[] data = await ReadAsync(file);
                lock (store)
                {
                    store.GetProject(projectResourceId);
                    string name = string.IsNullOrWhiteSpace(form["name"]) ? Path.GetFileNameWithoutExtension(file.FileName) : form["name"].ToString();
                    store.Icons.RemoveAll(icon => icon.ProjectResourceId == projectResourceId && icon.Kind == kind && icon.Name == name);
                    store.Icons.Add(new IconRecord
                    {
                        ProjectResourceId = projectResourceId,
                        Kind = kind,
                        Name = name,
                        FileName = name + ".svg",
                        Data = data,
                        CreatedUtc = DateTime.UtcNow,
                    });
                }
            }
            return Results.Ok();
        });

        group.MapGet("projectIcon", (Guid projectId, string iconType, string resourceName) =>
        {
            string kind = string.Equals(iconType, "Asset", StringComparison.OrdinalIgnoreCase) ? AssetIcons : TagIcons;
            lock (store)
            {
                IconRecord icon = store.Icons.FirstOrDefault(i => i.ProjectResourceId == projectId && i.Kind == kind
                    && (i.Name == resourceName || i.FileName == resourceName));
                if (icon != null)
                    return Results.Bytes(icon.Data, ContentType(icon.FileName));
            }

            return BuiltInIcon(resourceName.EndsWith(".svg") ? resourceName : resourceName + ".svg");
        });

        group.MapPost("Model/TagAttachments/{tagId:int}/Uploads", async (int tagId, HttpRequest request) =>
        {
            IFormFileCollection files = (await request.ReadFormAsync()).Files;
            if (files.Count == 0)
                return Results.Text("No file was uploaded.", statusCode: StatusCodes.Status400BadRequest);
            foreach (IFormFile file in files)
            {
                byte[] data = await ReadAsync(file);
                string fileName = Path.GetFileName(file.FileName);
                lock (store)
                {
                    TagRecord tag = store.FindTag(new TagId(tagId));
                    if (tag == null)
                        return Results.Text("The tag does not exist.", statusCode: StatusCodes.Status404NotFound);
                    store.TagAttachments.RemoveAll(attachment => attachment.TagId == tag.TagId && string.Equals(attachment.FileName, fileName, StringComparison.OrdinalIgnoreCase));
                    store.TagAttachments.Add(new TagAttachmentRecord { TagId = tag.TagId, FileName = fileName, Data = data, CreatedUtc = DateTime.UtcNow });
                    tag.Tag.HasAttachment = true;
                }
            }
            return Results.Ok();
        });

        group.MapGet("Model/TagAttachments/{tagId:int}/Zip", (int tagId) =>
        {
            lock (store)
            {
                TagRecord tag = store.FindTag(new TagId(tagId));
                if (tag == null)
                    return Results.NotFound();
                using var stream = new MemoryStream();
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, leaveOpen: true))
                {
                    foreach (TagAttachmentRecord attachment in store.TagAttachments.Where(a => a.TagId == tag.TagId))
                    {
                        using Stream entry = zip.CreateEntry(attachment.FileName).Open();
                        entry.Write(attachment.Data);
                    }
                }
                return Results.File(stream.ToArray(), "application/zip", $"{tag.Tag.Name}.zip");
            }
        });
    }

    /// <summary>
    /// The file at the path under the root, or the only file there with the path's name and an extension; null when there
    /// is none or the path leaves the root.
    /// </summary>
    private static string FindFile(string root, string path)
    {
        string full = Path.GetFullPath(Path.Combine(root, path ?? string.Empty));
        if (!full.StartsWith(Path.GetFullPath(root) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            return null;
        if (File.Exists(full))
            return full;
        string directory = Path.GetDirectoryName(full);
        return Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
    }

    /// <summary>
    /// An icon the project has not uploaded is one of the client's own (e.g. the asset type icons).
    /// </summary>
    private static IResult BuiltInIcon(string fileName)
    {
        return Results.Redirect($"/_content/WELSAVEL.R2S.Model.Client/images/svg-icons/{Path.GetFileName(fileName)}");
    }

    private static string ContentType(string fileName)
    {
        return contentTypes.TryGetContentType(fileName, out string contentType) ? contentType : "application/octet-stream";
    }

    private static async Task<byte[]> ReadAsync(IFormFile file)
    {
        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        return stream.ToArray();
    }
}
