namespace WELSAVEL.R2S.Model.DataTransfer.DataTransferObjects
{
    /// <summary>
    /// Autocomplete suggestion value DTO
    /// </summary>
    public sealed class MetadataAutocompleteSuggestionDto<T>
    {
        /// <summary>
        /// Generic, so one class carries suggestions of any value type.
        /// </summary>
        public T Value { get; set; }
    }
}
