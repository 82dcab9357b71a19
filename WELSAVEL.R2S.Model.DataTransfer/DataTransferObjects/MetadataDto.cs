/*
 * Pairs a value of type T with the Guid of its metadata schema.
 */
using System;

namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    public sealed class MetadataDto<T>
    {
        public Guid TagDatasetMetadataSchemaId { get; set; }
        public T Value { get; set; }
    }
}
