/*
 * Distinguishes whether a project icon stands for a tag or an asset.
 */
namespace WELSAVEL.R2S.Model.Client.Components;

public enum ProjectIconType
{
    Tag,
    Asset
}
