using WELSAVEL.R2S.Core.DataTransfer.DataTransferObjects;
using System.Threading.Tasks;

namespace WELSAVEL.R2S.Model.Source;

/// <summary>
/// Read takes no project argument, so the implementing source decides which project is read.
/// </summary>
public interface ICoverImageSource
{
    /// <summary>
    /// Read the current cover image for the project
    /// </summary>
    /// <returns></returns>
    Task<ProjectCoverImage> Read();
}
