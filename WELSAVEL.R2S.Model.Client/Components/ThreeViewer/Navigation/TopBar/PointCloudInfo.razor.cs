/*
 * Provides a bounding-box parameter and a localizer to its markup, and also keeps a second
 * bounding-box field.
 */
using WELSAVEL.R2S.Model.Client.Localisation;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace WELSAVEL.R2S.Model.Client.Components.ThreeViewer.Navigation.TopBar;

public partial class PointCloudInfo
{
    BoundingBox previousPointCloudBoundingBox;

    [Parameter]
    public BoundingBox PointCloudBoundingBox { get; set; }

    [Inject]
    private IStringLocalizer<ModelClientStrings> Loc { get; set; }
}
