using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;

using WELSAVEL.R2S.Model.DataTransfer.Constants;

namespace WELSAVEL.R2S.Model.DataTransfer.WebApi
{
    /// <summary>
    /// Request object for searching assets
    /// </summary>
    public class FindAssetsRequest : PagedCollectionRequest
    {
        /// <summary>
        /// The text to search for
        /// </summary>
        public string Pattern { get; set; }

        /// <summary>
        /// The survey id to filter
        /// </summary>
        public Guid? SurveyId { get; set; }

        /// <summary>
        /// The asset class id to filter
        /// </summary>
        public Guid? AssetClassId { get; set; }

        /// <summary>
        /// The asset type to filter
        /// </summary>
        public AssetType? AssetType { get; set; }

        /// <summary>
        /// List of Names to filter
        /// </summary>
        public IList<string> Names { get; set; }
    }
}
