/*
 * Carries only the new URL slug text for a slug change.
 */
namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    public class SetUrlSlugRequest
    {
        public string NewUrlSlug { get; set; }
    }
}
