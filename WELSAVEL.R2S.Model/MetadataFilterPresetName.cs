/*
 * Pairs a metadata filter preset id with its name, and adds an int view of the id for callers that
 * need a plain number.
 */
using System.ComponentModel.DataAnnotations;

using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Source;


namespace WELSAVEL.R2S.Model
{
    public class MetadataFilterPresetName
    {
        private readonly IProjectContext context;

        private MetadataFilterPresetId? metadataFilterPresetId;
        private string name;

        public MetadataFilterPresetId? MetadataFilterPresetId
        {
            get => metadataFilterPresetId;
            set => metadataFilterPresetId = value;
        }

        /// <summary>
        /// Throws when the id is null. The ! only silences the compiler's nullable warning and adds
        /// no runtime check.
        /// </summary>
        public int MetadataFilterPresetIntId => MetadataFilterPresetId!.Value;

        public string Name
        {
            get => name;
            set => name = value;
        }
    }
}
