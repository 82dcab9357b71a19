using System.Drawing;
using WELSAVEL.R2S.Model.Tags.Interface;

namespace WELSAVEL.R2S.Model.Client.Components
{
    /// <summary>
    /// The colour a tag card's icon is filled with, taken from a tag dataset.
    /// </summary>
    public record TagDatasetIconColour(Color ConsolidatedColour);

    /// <summary>
    /// C# extension blocks that supply TagCard's three colour sources.
    /// </summary>
    public static class TagCardColourExtensions
    {
        /// <summary>
        /// Null when the tag is null, has no dataset, the project has no entry in the lookup, or
        /// the dataset is not among the project's datasets. Throws when project is null.
        /// </summary>
        extension(ProjectTagDatasetIconCache projectTagDatasetIconCache)
        {
            /// <summary>
            /// The colour of the tag's dataset when the project's datasets are loaded and hold it.
            /// </summary>
            public TagDatasetIconColour? GetProjectTagDatasetIcon(Project project, ITagCard tag) =>
                tag?.TagDatasetId is { } tagDatasetId
                && projectTagDatasetIconCache.ProjectTagDatasetLookup.TryGetValue(project.ProjectId, out var tagDatasets)
                && tagDatasets.Any(x => x.TagDatasetId == tagDatasetId)
                    ? new TagDatasetIconColour(Color.FromArgb(projectTagDatasetIconCache.GetTagDatasetColours(tagDatasetId).FillColour))
                    : null;
        }

        extension(ITagCard tag)
        {
            /// <summary>
            /// The colour the tag itself asks for (its badge colour), when it has one.
            /// </summary>
            public TagDatasetIconColour? GetPrimaryAssociatedDataset(Project project) =>
                tag?.BadgeColour is { } badgeColour ? new TagDatasetIconColour(Color.FromArgb(badgeColour)) : null;
        }

        /// <summary>
        /// Ignores which project it is called on: every project gets the same default fill colour.
        /// </summary>
        extension(Project project)
        {
            /// <summary>
            /// The colour of a tag whose dataset is not known: the default tag dataset colour.
            /// </summary>
            public TagDatasetIconColour InitialMetadataAssociatedDataset =>
                new(Color.FromArgb(new WELSAVEL.R2S.Model.Tags.TagDatasetColoursModel().FillColour));
        }
    }
}
