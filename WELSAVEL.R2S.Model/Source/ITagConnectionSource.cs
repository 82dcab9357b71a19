using System.Collections.Generic;
using System.Threading.Tasks;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using WELSAVEL.R2S.Model.Tags;

namespace WELSAVEL.R2S.Model.Source
{
    /// <summary>
    /// Add is one-to-many: one call links fromTagId to every id in toTagIds. Delete works by
    /// TagConnectionId rather than by a pair of tags, so a caller needs the connection id, not just
    /// the two tags.
    /// </summary>
    public interface ITagConnectionSource
    {
        /// <summary>
        /// Create a new TagConnection
        /// </summary>
        Task<TagConnection> CreateNew();

        /// <summary>
        /// Add a new tag connection between two tags
        /// </summary>
        /// <param name="fromTagId">The tag from which the connection is made</param>
        /// <param name="toTagIds">The tags to which the connections are made</param>
        Task Add(TagId fromTagId, IEnumerable<TagId> toTagIds);

        /// <summary>
        /// Deletes a tag connection for a particular tag connection id
        /// </summary>
        /// <param name="tagConnectionId">The tag connection id that needs to be deleted</param>
        Task Delete(TagConnectionId tagConnectionId);

        /// <summary>
        /// Gets a list of all the connected tags for a given tag
        /// </summary>
        /// <param name="tagId">The tag id for which you want the connected tags</param>
        Task<IList<TagConnectionInfo>> GetTagConnections(TagId tagId);
    }
}
