/*
 * Pairs a filter preset's name with its optional identifier, without data contract attributes.
 */
using WELSAVEL.R2S.Core.DataTransfer.Ids;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    public class MetadataFilterPresetNameDto
    {
        public string Name { get; set; }
        public MetadataFilterPresetId? MetadataFilterPresetId { get; set; }
    }
}
