using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using WELSAVEL.R2S.Core.DataTransfer.Ids;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// Takes a raw Guid project id rather than one of the typed ids used elsewhere.
/// </summary>
public interface IIconSource
{
    /// <summary>
    /// Get a list of icons (IconView) that are tagged to the project. It will return an alphabetical list of icons.
    /// </summary>
    /// <param name="projectId"></param>
    /// <returns></returns>
    /// <exception cref="RegException"></exception>
    Task<IList<Icon>> GetAllTagIcons(Guid projectId);
}
