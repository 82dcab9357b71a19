using System.Globalization;
using Microsoft.AspNetCore.WebUtilities;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class ProjectIcon
    {
        /// <summary>
        /// Fetches the icon again, after its file has been replaced.
        /// </summary>
        public void RefreshIcon()
        {
            GetIcon();
            // GetIcon rebuilds the URL first, so exactly one fresh "v" tick value is appended,
            // making the browser fetch the replaced file instead of its cached copy.
            IconUrl = QueryHelpers.AddQueryString(IconUrl, "v", DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture));
            StateHasChanged();
        }
    }
}
