namespace WELSAVEL.R2S.Core.DataTransfer.Ids
{
    public readonly partial struct TagId
    {
        /// <summary>
        /// The least id a saved tag has; a tag with a lower id has not been saved yet.
        /// </summary>
        public static TagId New => new(1);
    }
}
