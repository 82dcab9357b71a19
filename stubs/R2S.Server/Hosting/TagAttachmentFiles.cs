// Stand-in for the R2S backend: the preview of one tag attachment as plain HTTP, beside its upload and zip in ModelFiles.
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.StaticFiles;
using R2S.Server.Store;
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace R2S.Server.Hosting;

public static class TagAttachmentFiles
{
    private static readonly FileExtensionContentTypeProvider contentTypes = new();

    /// <summary>
    /// Maps GET Model/TagAttachments/{tagId}/Files/{fileName}: the attached file, with the content type of its extension.
    /// </summary>
    public static void MapTagAttachmentFiles(this IEndpointRouteBuilder endpoints)
    {
        endpoints.MapGet("Model/TagAttachments/{tagId:int}/Files/{fileName}", (int tagId, string fileName, [FromServices] ModelStore store, [FromServices] UserSession session) =>
        {
            if (session.User == null)
                return Results.Unauthorized();
            lock (store)
            {
                TagAttachmentRecord attachment = store.TagAttachments.FirstOrDefault(a => a.TagId == new TagId(tagId)
                    && string.Equals(a.FileName, fileName, StringComparison.OrdinalIgnoreCase));
                if (attachment == null)
                    return Results.NotFound();
                string contentType = contentTypes.TryGetContentType(fileName, out string type) ? type : "application/octet-stream";
                return Results.File(attachment.Data, contentType, enableRangeProcessing: true);
            }
        });
    }
}
