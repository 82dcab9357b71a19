// Stand-in for the R2S backend: the dataset icon files as plain HTTP, beside the IDatasetIconsAdminService contract.
using System.Text;
using Microsoft.AspNetCore.Mvc;
using R2S.Server.Services.Application;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Security;

namespace R2S.Server.Hosting;

public static class DatasetIconFiles
{
    /// <summary>
    /// The address of the icon files: POST uploads one, GET {fileName} reads one.
    /// </summary>
    public const string FilesPath = "/api/dataset-icons";

    /// <summary>
    /// Maps the upload (multipart: the file in "files", its name in "name"; it replaces an icon of that name) and the
    /// reading of icon files.
    /// </summary>
    public static void MapDatasetIconFiles(this IEndpointRouteBuilder endpoints)
    {
        endpoints.MapPost(FilesPath, async (HttpRequest request, [FromServices] InMemoryStore store, [FromServices] ApplicationStore applicationStore, [FromServices] UserSession session) =>
        {
            UserRecord user = session.User;
            if (user == null)
                return Results.Unauthorized();
            lock (store)
            {
                if (!AdministrationAccess.HasPermission(store, user, Permission.ManageDatasetIcons))
                    return Results.Text("You do not have permission to upload icons.", statusCode: StatusCodes.Status403Forbidden);
            }

            if (!request.HasFormContentType)
                return Results.Text("The icon must be posted as a form.", statusCode: StatusCodes.Status400BadRequest);
            IFormCollection form = await request.ReadFormAsync();
            IFormFile file = form.Files.GetFile("files");
            if (file == null)
                return Results.Text("No file was posted.", statusCode: StatusCodes.Status400BadRequest);
            if (!string.Equals(Path.GetExtension(file.FileName), ".svg", StringComparison.OrdinalIgnoreCase))
                return Results.Text("Only SVG files can be icons.", statusCode: StatusCodes.Status400BadRequest);
            if (file.Length == 0 || file.Length > DatasetIconsAdminService.MaxFileSize)
                return Results.Text($"An icon file must have 1 to {DatasetIconsAdminService.MaxFileSize} bytes.", statusCode: StatusCodes.Status400BadRequest);

            string name = form["name"].ToString();
            if (string.IsNullOrEmpty(name))
                name = Path.GetFileNameWithoutExtension(file.FileName).Replace(' ', '_');
            if (!DatasetIconsAdminService.NamePattern.IsMatch(name))
                return Results.Text("An icon name has 1 to 100 letters, digits, '_' or '-'.", statusCode: StatusCodes.Status400BadRequest);

            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            if (!Encoding.UTF8.GetString(content.ToArray()).Contains("<svg", StringComparison.OrdinalIgnoreCase))
                return Results.Text("The file is not an SVG image.", statusCode: StatusCodes.Status400BadRequest);

            lock (store)
            {
                applicationStore.DatasetIcons.RemoveAll(icon => string.Equals(icon.Name, name, StringComparison.OrdinalIgnoreCase));
                applicationStore.DatasetIcons.Add(new DatasetIconRecord { Name = name, Content = content.ToArray(), CreatedUtc = DateTime.UtcNow });
            }

            return Results.Text(name + ".svg");
        }).DisableAntiforgery();

        endpoints.MapGet(FilesPath + "/{fileName}", (string fileName, [FromServices] InMemoryStore store, [FromServices] ApplicationStore applicationStore, [FromServices] UserSession session) =>
        {
            if (session.User == null)
                return Results.Unauthorized();
            lock (store)
            {
                DatasetIconRecord icon = applicationStore.DatasetIcons.SingleOrDefault(i => string.Equals(i.FileName, fileName, StringComparison.OrdinalIgnoreCase));
                return icon == null ? Results.NotFound() : Results.Bytes(icon.Content, "image/svg+xml");
            }
        });
    }
}
