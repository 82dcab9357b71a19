using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer;
using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Source
{
    /// <summary>
    /// There are two listing calls. GetAllActive returns TagDatasetName entries for active datasets
    /// only, while FindAll returns full TagDataset objects for all datasets. GetAllLookups returns
    /// LookupDto entries keyed by TagDatasetId. Save calls return a result, and callers should use
    /// the returned object because new ids are filled in on it. Settings are saved separately from
    /// the dataset itself.
    /// </summary>
    public interface ITagDatasetSource
    {
        /// <summary>
        /// Create a new TagDataset
        /// </summary>
        Task<TagDataset> CreateNew();

        /// <summary>
        /// Get all active tag datasets
        /// </summary>
        Task<IList<TagDatasetName>> GetAllActive();

        /// <summary>
        /// Get all tag datasets
        /// </summary>
        Task<IList<TagDataset>> FindAll();
        
        /// <summary>
        /// Gets a particular tag dataset
        /// </summary>
        /// <param name="tagDatasetId">The id of the tag dataset</param>
        /// <returns>The tag dataset</returns>
        Task<TagDataset> GetTagDataset(TagDatasetId tagDatasetId);

        /// <summary>
        /// Saves a particular tag dataset
        /// </summary>
        /// <param name="tagDataset">The tag dataset to save</param>
        /// <returns>The tag dataset.  It will get updated with any new ids</returns>
        Task<TagDataset> SaveTagDataset(TagDataset tagDataset);

        /// <summary>
        /// Gets the settings for a particular Tag Dataset
        /// </summary>
        /// <param name="tagDatasetId">The Id of the tag dataset</param>
        /// <returns>The tag dataset settings model</returns>
        Task<TagDatasetSettings> GetTagDatasetSettings(TagDatasetId tagDatasetId);

        /// <summary>
        /// Saves the settings for a particular Tag Dataset
        /// </summary>
        /// <param name="tagDatasetSettings">The tag dataset settings model to save</param>
        Task<TagDatasetSettings> SaveTagDatasetSettings(TagDatasetSettings tagDatasetSettings);

        /// <summary>
        /// Deletes a particular tag dataset and all related tags
        /// </summary>
        /// <param name="tagDataset">The tag dataset</param>
        Task DeleteTagDataset(TagDataset tagDataset);

        /// <summary>
        /// Get a collection of lookups of tag datasets
        /// </summary>
        Task<IList<LookupDto<TagDatasetId>>> GetAllLookups();
    }
}
