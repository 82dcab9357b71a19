using System.Collections;
using System.Linq;

namespace WELSAVEL.R2S.Model
{
    public partial class MetadataFilterPreset
    {
        /// <summary>
        /// The description of what the preset filters by: the preset itself.
        /// </summary>
        public MetadataFilterPreset ArtifactDesc => this;

        /// <summary>
        /// The metadata filters of the preset written as one string, to tell whether they have been changed.
        /// </summary>
        public string SerializedMetadataFilterDescriptors =>
            string.Join(";", (MetadataFilters ?? new List<Tags.MetadataFilters.MetadataFilter>())
                .Select(f => $"{f.MetadataDetail?.Name}|{f.MetadataDetail?.MetadataType}|{f.Operator}|{Format(f.Value)}|{Format(f.Value2)}"));

        /// <summary>
        /// A string must be matched before the sequence case, because a string is also enumerable
        /// and would otherwise be split into its characters. A list of 1 and 2 gives "1,2", and
        /// null gives an empty string.
        /// </summary>
        private static string Format(object? value) => value switch
        {
            null => string.Empty,
            string text => text,
            IEnumerable items => string.Join(",", items.Cast<object>()),
            _ => value.ToString() ?? string.Empty
        };
    }
}
