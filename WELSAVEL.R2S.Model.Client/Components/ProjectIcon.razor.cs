/*
 * Builds an img element that points at the server's projectIcon endpoint under the configured
 * resource retrieval path. The query carries the project id, icon type and resource name, plus
 * width and height when they are whole numbers. OnParametersSetAsync recomputes IconUrl whenever
 * parameters change, and BuildRenderTree then emits the image with localized alt text and the raw
 * Height and Width strings.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using System.Globalization;
using WELSAVEL.R2S.Core.Client.Properties;

namespace WELSAVEL.R2S.Model.Client.Components
{
    public partial class ProjectIcon : ComponentBase
    {
        [Inject]
        private ServerSettings ServerSettings { get; set; }

        [Parameter, EditorRequired] public string ResourceName { get; set; }
        [Parameter, EditorRequired] public Guid ProjectId { get; set; }
        [Parameter, EditorRequired] public ProjectIconType IconType { get; set; }
        [Parameter] public string Class { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }

        public string IconUrl { get; private set; } 

        /// <summary>
        /// IconUrl is rebuilt on every parameter update, so a new ProjectId, IconType or size is
        /// reflected in the next render.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            GetIcon();
        }

        [Inject]
        private IStringLocalizer<ModelClientStrings> Loc { get; set; }

        private void GetIcon()
        {
            var queryParams = new Dictionary<string, string> {
                { "projectId", ProjectId.ToString("D") },
                { "iconType" , IconType.ToString() },
                { "resourceName", ResourceName }
            };

            // Width is sent only when it parses as an integer, so "32" adds width=32 but "32px" or
            // null adds nothing, though the raw Width still becomes the img attribute below.
            if (Int32.TryParse(Width, out int width))
            {
                queryParams.Add("width", width.ToString(CultureInfo.InvariantCulture));
            }

            if (Int32.TryParse(Height, out int height))
            {
                queryParams.Add("height", height.ToString(CultureInfo.InvariantCulture));
            }
                
            // AddQueryString URL-encodes each key and value and appends them to the base path, so
            // a resource name with spaces or ampersands stays one parameter.
            IconUrl = QueryHelpers.AddQueryString($"{ServerSettings.ClientSettings.ResourceRetrievalPath}/projectIcon", 
                                                    queryParams);
        }

        #region Rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);

            // The alt attribute goes in through this dictionary only when a localizer was
            // injected; otherwise the dictionary stays empty.
            var dict = new Dictionary<string, object>();
            if (Loc != null)
            {
                dict.Add("alt", Loc[nameof(ModelClientStrings.Icon)].Value);
            }

            builder.OpenElement(0, "img");
            // Keying the element to this component instance makes the diff treat it as the same
            // img across renders.
            builder.SetKey(this);
            builder.AddMultipleAttributes(2, dict);

            if (IconUrl != null)
            {
                builder.AddAttribute(3, "src", IconUrl);
            }
            if (Height != null)
            {
                builder.AddAttribute(4, "height", Height);
            }
            if (Width != null)
            {
                builder.AddAttribute(5, "width", Width);
            }

            builder.CloseElement();
        }
        #endregion
    }
}
