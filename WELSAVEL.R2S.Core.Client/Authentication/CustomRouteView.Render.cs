using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace WELSAVEL.R2S.Core.Client.Authentication
{
    public partial class CustomRouteView
    {
        public CustomRouteView()
        {
            // The delegate is made once, so every render passes the same instance to LayoutView.
            renderPageDelegate = RenderPage;
        }

        /// <summary>
        /// Renders the page's layout (or the default one) around <see cref="RenderPage"/>, which applies the page's
        /// authentication, permission, EULA and registration checks.
        /// </summary>
        protected override void Render(RenderTreeBuilder builder)
        {
            // A page without a LayoutAttribute gets DefaultLayout.
            var pageLayoutType = RouteData.PageType.GetCustomAttribute<LayoutAttribute>()?.LayoutType ?? DefaultLayout;

            builder.OpenComponent<LayoutView>(0);
            builder.AddComponentParameter(1, nameof(LayoutView.Layout), pageLayoutType);
            builder.AddComponentParameter(2, nameof(LayoutView.ChildContent), renderPageDelegate);
            builder.CloseComponent();
        }
    }
}
