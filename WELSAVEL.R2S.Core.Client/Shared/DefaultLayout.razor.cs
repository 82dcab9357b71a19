/*
 * Layout component that is itself placed inside MainLayout through the Layout attribute, so pages
 * using it are nested two layouts deep; its code only injects the localizer.
 */
using WELSAVEL.R2S.Core.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Core.Client.Shared;

[Layout(typeof(MainLayout))]
public partial class DefaultLayout : LayoutComponentBase
{
    #region Injectible Variables

    [Inject] private IStringLocalizer<CoreClientStrings> Loc { get; set; }

    #endregion
}
