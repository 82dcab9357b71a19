using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.Services;
using WELSAVEL.R2S.Core.Client.Utility;

namespace WELSAVEL.R2S.Core.Client.Authentication
{
    public partial class CustomRouteView : RouteView
    {
        readonly RenderFragment renderPageDelegate;

        [Inject]
        public SecurityContext Security { get; set; }

        [Inject]
        public BusyOverlayService BusyOverlayService { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Checks run in order: permission, then the login page, then the login redirect, then the
        /// EULA and registration. The page renders only when none of them redirects.
        /// </summary>
        internal void RenderPage(RenderTreeBuilder builder)
        {
            bool isAuthenticated = Security.IsAuthenticated;
            bool userCanViewPage = Security.CanViewPage(this.RouteData.PageType);

            //if the user is authenticated and cannot view the page then they do not have the right permissions, 
            if (isAuthenticated && !userCanViewPage)
            {
                // A signed-in user without permission sees this text and is not redirected.
                builder.AddContent(0, "You do not have permission to access this page.");
                return;
            }
            else if (isAuthenticated && NavigationManager.ToBaseRelativePath(NavigationManager.Uri).StartsWith("login"))
            {
                // A signed-in user has no use for the login page, so they go on to the return URL
                // or home.
                NavigationManager.RedirectToReturnUrlOrHome();
                return;
            }

            //if the user is not logged in and the page requires it then redirect to the login page
            if (!isAuthenticated && !userCanViewPage)
            {
                NavigationManager.RedirectToLogin();
                return;
            }

            // The EULA and registration checks apply only to signed-in users.
            if (Security.IsAuthenticated)
            {
                // Warn user if they have not accepted the eula or the eula has been updated.
                var currentUri = new Uri(NavigationManager.Uri);
                if (!Security.IsAcceptedEulaHashCurrent)
                {
                    if (!currentUri.Segments.Contains("eula"))
                    {
                        // From the app's root no return URL is needed.
                        if (currentUri.AbsoluteUri.Equals(NavigationManager.BaseUri, StringComparison.OrdinalIgnoreCase))
                        {
                            NavigationManager.NavigateTo("eula");
                        }
                        else
                        {
                            // If the user has not accepted the eula and is trying to go to another page, then redirect them to the eula page.
                            // Append the page they were trying to go to.
                            string returnUrl;
                            if (!Security.CurrentUser.IsRegistrationComplete)
                            {
                                // An unfinished registration goes to complete-registration/ after
                                // the EULA. The page the user wanted travels as that URL's own r
                                // parameter.
                                returnUrl = $"{NavigationManager.BaseUri}complete-registration/";
                                if (!currentUri.Segments.Contains("complete-registration/") && !currentUri.Segments.Contains("sign-up/{key}"))
                                {
                                    returnUrl += $"?r={NavigationManager.Uri}";
                                }
                            }
                            else
                            {
                                returnUrl = NavigationManager.Uri;
                            }
                            // The whole return URL, including its own r query, is escaped so it
                            // stays one parameter.
                            NavigationManager.NavigateTo($"eula?r={Uri.EscapeDataString(returnUrl)}");
                        }
                        return;
                    }
                }
                else
                {
                    // If the user has accepted the eula but has not completed their registration, then redirect them to the complete-registration page.
                    if (!Security.CurrentUser.IsRegistrationComplete && !currentUri.Segments.Contains("complete-registration/"))
                    {
                        NavigationManager.NavigateTo($"complete-registration/?r={NavigationManager.Uri}");
                        return;
                    }
                }
            }

            // Route values become the page component's parameters by name, for example key for
            // sign-up/{key}.
            builder.OpenComponent(0, RouteData.PageType);

            foreach (var kvp in RouteData.RouteValues)
            {
                builder.AddAttribute(1, kvp.Key, kvp.Value);
            }

            builder.CloseComponent();
            return;
        }
    }
}
