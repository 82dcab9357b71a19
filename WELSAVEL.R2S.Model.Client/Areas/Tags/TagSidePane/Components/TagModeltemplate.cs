/*
 * Enumerates how a tag may be placed: in 3D, labelled or relabelled in 2D, or not.
 */
namespace WELSAVEL.R2S.Model.Client.Areas.Tags.TagSidePane.Components
{
    public enum TagPlacementOptionEnum
    {
        NoPositioningAvailable,
        CanBePositionedIn3DSpace,
        CanBeLabelledIn2DSpace,
        CanBeRelabelledIn2DSpace,
        CannotBeLabelledIn2DSpace,
        NotSpecified
    }
}
