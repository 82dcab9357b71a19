/*
 * Extends MenuBuilder with two private fields: feature settings, which only code inside this class
 * can read or replace through a private property, and a security context that is exposed publicly
 * as read-only.
 */
using WELSAVEL.R2S.Core.Client.Contexts;
using WELSAVEL.R2S.Core.Client.FeatureFlags;
using WELSAVEL.R2S.Core.Client.Menus;
using WELSAVEL.R2S.Model.Client.Areas.Projects.Pages;
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Areas.Projects.Pages.Integrate;

public partial class IntegrateMenuBuilder : MenuBuilder
{
    private FeaturesSettings _featuresSettings;

    private FeaturesSettings FeaturesSettings
    {
        get
        {
            return _featuresSettings;
        }
        set
        {
            _featuresSettings = value;
        }
    }

    /// <summary>
    /// Being readonly, this can only be assigned in a constructor or initializer; Security returns
    /// it unchanged.
    /// </summary>
    private readonly SecurityContext _securityContext;

    /// <summary>
    /// Gets the security context
    /// </summary>
    public SecurityContext Security
    {
        get
        {
            return _securityContext;
        }
    }
}
